/*
 * Holds the parts that a WaveSourcePipeline uses to connect one source of a processing module to
 * its outputs. Parameter points and raw elevation points each go into an ActionBlock sink, which
 * forwards every point to each registered output of its kind that has a non-null Block. When the
 * sink finishes, it completes those outputs. Outputs enter the two lists through InitializeBatch
 * and CreateOutputs, and each output's input source is bound to the source's handler. The sinks
 * read the lists on every point, so outputs added later still get the points that arrive after
 * that. Helpers can put resampling and motion compensation in front of a target block.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using App.Strings;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
namespace Hosting;
public class SourceLabel : INamed
{
    public string Name { get; set; }
}
public partial class WaveSourcePipeline : IResolver, INamed
{
    public ParameterBuffer<StandardWaveParameters> CurrentBatch { get; set; }
    public ISource Source { get; private set; }
    public string SourceId { get; private set; }
    /// <summary>
    /// Reads Source, so the pipeline needs a non-null source before Name is used, for example when
    /// the motion corrector is attached.
    /// </summary>
    public string Name { get { return this.Source.Label + StringTable.GetString92() + this.SourceId; } }
    public SourceStatus Status { get; private set; }
    private readonly ConfProcessingModule module;
    private LinkedList<DriverSetup<StandardWaveParameters>> parameterOutputs = new LinkedList<DriverSetup<StandardWaveParameters>>();
    private LinkedList<DriverSetup<SeaSurfaceElevationValue>> rawOutputs = new LinkedList<DriverSetup<SeaSurfaceElevationValue>>();
    public WaveSourcePipeline(ConfProcessingModule module, ISource source, string sourceId)
    {
        this.module = module;
        this.Source = source;
        this.SourceId = sourceId;
        // The status starts with this source id and an empty parameter list.
        this.Status = new SourceStatus
        {
            SourceId = sourceId,
            Parameters = new List<StatusParameter>()
        };
    }
    /// <summary>
    /// Puts the new buffer in parameterOutputs, so every parameter point is also stored there.
    /// Calling this twice leaves the earlier buffer in the list, and it keeps receiving points.
    /// </summary>
    private void InitializeBatch()
    {
        this.CurrentBatch = new ParameterBuffer<StandardWaveParameters>();
        this.parameterOutputs.AddLast(this.CurrentBatch);
        this.Source.Handler.Bind(this.CurrentBatch.InputSource());
    }
    /// <summary>
    /// With no motion compensation configured, the target is returned unchanged. Otherwise callers
    /// get the corrector's elevation block, and the corrector's output feeds target. Completion
    /// passes from that output to target.
    /// </summary>
    private ITargetBlock<Point<SeaSurfaceElevationValue>> AddMotionCompensation(ITargetBlock<Point<SeaSurfaceElevationValue>> target)
    {
        if (this.module.MotionCompensation == null)
        {
            return target;
        }
        this.motionCompensator = new Pipeline.WaveMotionCorrector(this.module.MotionCompensation.SensorPositions, this.module.MotionCompensation.DraughtMinDataPortion, this.module.MotionCompensation.DraughtAveragingPeriod_Minutes);
        this.motionCompensator.Attach(this.Source.Handler.Context(), this.Name);
        this.module.MotionCompensation.LinkMotion(this, this.motionCompensator);
        this.motionCompensator.GetOutputBlock().LinkTo(target, new DataflowLinkOptions { PropagateCompletion = true });
        return this.motionCompensator.GetElevationBlock();
    }
    /// <summary>
    /// Sets the resampling interval to one second in ticks divided by the frequency. For example, 2
    /// Hz gives 10,000,000 / 2 = 5,000,000 ticks (0.5 s), and 3 Hz is cut down to 3,333,333 ticks.
    /// </summary>
    private ITargetBlock<Point<SeaSurfaceElevationValue>> AddResampling(ITargetBlock<Point<SeaSurfaceElevationValue>> target)
    {
        if (this.module.WaveProcessingConfiguration.InputDataFrequency_Hz != null)
        {
            var resampler = new App.Recording.Resampler<SeaSurfaceElevationValue>(TimeSpan.FromTicks((long)(TimeSpan.FromSeconds(1).Ticks / this.module.WaveProcessingConfiguration.InputDataFrequency_Hz.Value)));
            resampler.Block.LinkTo(target, new DataflowLinkOptions { PropagateCompletion = true });
            target = resampler.Block;
        }
        return target;
    }
    /// <summary>
    /// Returns after the first configured driver, so only that entry is used; an empty list reaches
    /// the exception, whose message includes the source label.
    /// </summary>
    private IWaveDriver<SeaSurfaceElevationValue> GetDriver(IResolver resolver)
    {
        foreach (ConfWaveDriver driver in this.module.Drivers)
        {
            return driver.GetDriver(resolver);
        }
        throw new Exception(StringTable.GetString117() + resolver.Source.Label);
    }
    /// <summary>
    /// The continuation has no options, so outputs are completed whether the sink ends normally or
    /// by a fault. Outputs with a null Block are skipped in both places.
    /// </summary>
    private ActionBlock<Point<StandardWaveParameters>> CreateParameterSink()
    {
        var sink = new ActionBlock<Point<StandardWaveParameters>>(this.SendParametersAsync);
        sink.Completion.ContinueWith(delegate (Task task)
        {
            foreach (var output in this.parameterOutputs.Where((candidate) => candidate.Block != null))
            {
                output.Block.Complete();
            }
        });
        return sink;
    }
    /// <summary>
    /// Does the same for raw elevation points and rawOutputs.
    /// </summary>
    private ActionBlock<Point<SeaSurfaceElevationValue>> CreateRawSink()
    {
        var sink = new ActionBlock<Point<SeaSurfaceElevationValue>>(this.SendRawAsync);
        sink.Completion.ContinueWith(delegate (Task task)
        {
            foreach (var output in this.rawOutputs.Where((candidate) => candidate.Block != null))
            {
                output.Block.Complete();
            }
        });
        return sink;
    }
    /// <summary>
    /// Each output is built with this pipeline as its resolver, so the configuration can read the
    /// pipeline's name and source. Parameter outputs are added after any batch buffer already in
    /// the list.
    /// </summary>
    private void CreateOutputs()
    {
        foreach (ConfOutput<StandardWaveParameters> config in this.module.Outputs)
        {
            var output = config.GetOutput(this);
            this.parameterOutputs.AddLast(output);
            this.Source.Handler.Bind(output.InputSource());
        }
        foreach (ConfOutput<SeaSurfaceElevationValue> config in this.module.RawWaveOutputs)
        {
            var output = config.GetOutput(this);
            this.rawOutputs.AddLast(output);
            this.Source.Handler.Bind(output.InputSource());
        }
    }
    /// <summary>
    /// Starts every send before it waits, so one slow output holds up only this point's completion.
    /// Because the ActionBlock handles one point at a time by default, it also delays the next
    /// point.
    /// </summary>
    private async Task SendParametersAsync(Point<StandardWaveParameters> point)
    {
        var sends = new List<Task>();
        foreach (var output in this.parameterOutputs.Where((candidate) => candidate.Block != null))
        {
            sends.Add(output.Block.SendAsync(point));
        }
        await Task.WhenAll(sends);
    }
    private async Task SendRawAsync(Point<SeaSurfaceElevationValue> point)
    {
        var sends = new List<Task>();
        foreach (var output in this.rawOutputs.Where((candidate) => candidate.Block != null))
        {
            sends.Add(output.Block.SendAsync(point));
        }
        await Task.WhenAll(sends);
    }
}
/// <summary>
/// Handler stays null until Initialize is called.
/// </summary>
public class ConfigSource : ISource
{
    public ILicenseHandler Handler { get; set; }
    public string Label { get { return StringTable.GetString59(); } }
    public void Initialize(ILicenseHandler handler)
    {
        this.Handler = handler;
    }
}
/// <summary>
/// The history buffer as a parameter output; nothing in it needs starting, so its input source
/// is an empty driver setup.
/// </summary>
public class ParameterBuffer<T> : App.Recording.ThrottledHistoryBuffer<T>, DriverSetup<T>
{
    public ITargetBlock<Point<T>> Block => this.Target;
    /// <summary>
    /// Drivers is left unset, so the DriverSetup constructor loops over an empty list and never
    /// uses the null handler.
    /// </summary>
    public App.Recording.ITargetRegistry InputSource() => new DriverSetup(new Icon.Elements.Common.InputBackup.InputBackupConfigurationV2(), null, null);
}
