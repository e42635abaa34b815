using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using Icon.Elements.Waves.RawWaveProcessingService;
using SmartFormat;
namespace Hosting;
/// <summary>
/// The wiring of one source: input -> driver -> motion compensation -> resampling -> processing
/// -> parameter outputs and history; the driver's elevations also go to the raw outputs.
/// </summary>
public partial class WaveSourcePipeline
{
    private Pipeline.WaveMotionCorrector motionCompensator;
    /// <summary>
    /// Placeholders in value are filled from this pipeline, so "{SourceId}" gives the source id and
    /// "{Source.Label}" the module id.
    /// </summary>
    public string Resolve(string value)
    {
        return value == null ? null : Smart.Format(CultureInfo.InvariantCulture, value, this);
    }
    public void Start(ITargetRegistry input)
    {
        this.InitializeBatch();
        this.CreateOutputs();
        var driver = this.GetDriver(this);
        driver.Attach(this.Source.Handler.Context(), this.SourceId, this.Name);
        this.Status.Parameters.AddRange(driver.Statuses);
        var parameterSink = this.CreateParameterSink();
        var rawSink = this.CreateRawSink();
        var link = new DataflowLinkOptions { PropagateCompletion = true };
        if (driver.Parameters != null)
        {
            // The device sends its own parameters, so no processing is set up.
            driver.Parameters.LinkTo(parameterSink, link);
            driver.Propagator.LinkTo(rawSink, link);
        }
        else
        {
            var processor = new Pipeline.SeriesProcessor(this.module.WaveProcessingConfiguration);
            processor.Attach(this.Source.Handler.Context(), this.Name);
            this.AddStatus("Skewness", () => processor.Current.SkewnessStatus());
            this.AddStatus("Data portion", () => processor.Current.DataPortionStatus());
            this.AddStatus("Gaps", () => processor.Current.GapsStatus());
            this.AddStatus("Data frequency", () => processor.Current.DataFrequencyStatus());
            processor.Output.LinkTo(parameterSink, link);
            ITargetBlock<Point<SeaSurfaceElevationValue>> target = processor.Output;
            if (this.module.SpikeFilter != null)
            {
                var spikes = new Pipeline.WaveSpikeFilter(this.module.SpikeFilter);
                spikes.Block.LinkTo(target, link);
                target = spikes.Block;
            }
            var entry = this.AddMotionCompensation(this.AddResampling(target));
            // Each elevation goes to processing and to the raw outputs, waiting for both.
            var fork = new ActionBlock<Point<SeaSurfaceElevationValue>>(async point =>
            {
                await entry.SendAsync(point);
                await rawSink.SendAsync(point);
            }, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 });
            fork.Completion.ContinueWith(task => { entry.Complete(); rawSink.Complete(); });
            driver.Propagator.LinkTo(fork, link);
        }
        input.Targets.Add(this.AddDecoders(driver.Propagator, this.module));
        if (this.module.InputBackup != null)
        {
            var backup = new DriverSetup(this.module.InputBackup, null, this.Source.Handler);
            this.Source.Handler.Bind(backup);
            input.Targets.UnionWith(backup.Targets);
        }
    }
    /// <summary>
    /// The first encoding listed is the first to see the input's bytes.
    /// </summary>
    public ITargetBlock<Point<FileEntry>> AddDecoders(ITargetBlock<Point<FileEntry>> target, Icon.Elements.Waves.RawWaveProcessingService.Conf.ConfDecodingInput config)
    {
        foreach (var encoding in Enumerable.Reverse(config.InputEncoding ?? new List<Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings.ConfInputEncoding>()))
        {
            var decoder = encoding.GetDecoder(this.Source.Handler.Context(), this.Name);
            if (decoder == null) continue;
            decoder.LinkTo(target, new DataflowLinkOptions { PropagateCompletion = true });
            target = decoder;
        }
        return target;
    }
    private void AddStatus(string label, Func<StatusValue> value)
    {
        this.Status.Parameters.Add(new StatusParameter { Label = label, ValueGetter = value });
    }
    /// <summary>
    /// The latest parameter point and the status of this source.
    /// </summary>
    public (Point<StandardWaveParameters>, SourceStatus) Latest
    {
        get { return (this.CurrentBatch.LastPoint, this.Status); }
    }
    /// <summary>
    /// At most count history points after since, oldest first.
    /// </summary>
    public (LinkedList<Point<StandardWaveParameters>>, Point<StandardWaveParameters>, SourceStatus) GetSince(DateTimeOffset since, int count)
    {
        lock (this.CurrentBatch.History)
        {
            var points = new LinkedList<Point<StandardWaveParameters>>(this.CurrentBatch.History.Where(point => point.Timestamp > since).Take(count));
            return (points, this.CurrentBatch.LastPoint, this.Status);
        }
    }
    public (LinkedList<Point<StandardWaveParameters>>, Point<StandardWaveParameters>, SourceStatus) GetAll()
    {
        lock (this.CurrentBatch.History)
        {
            return (new LinkedList<Point<StandardWaveParameters>>(this.CurrentBatch.History), this.CurrentBatch.LastPoint, this.Status);
        }
    }
    /// <summary>
    /// Called after the inputs are stopped: waits a few seconds for the outputs to write what is
    /// still on its way.
    /// </summary>
    public void Stop()
    {
        var completions = this.parameterOutputs.Select(output => output.Completion).Concat(this.rawOutputs.Select(output => output.Completion));
        Task.WhenAll(completions.Where(task => task != null)).ContinueWith(task => { }).Wait(TimeSpan.FromSeconds(5));
    }
}
