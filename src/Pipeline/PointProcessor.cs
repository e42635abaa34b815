/*
 * Runs a spike filter as a dataflow stage. Points posted to Block pass through Expand, which keeps
 * a window of recently accepted values and compares each new value with their mean. Derived
 * classes supply value extraction, window limits and log path. WaveSpikeFilter takes these from
 * its configuration and judges surface elevation in metres. Points whose Type is not Switch.Off
 * bypass the check, and the log writer is disposed once the block completes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Numerics;
using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;
using System.IO;

namespace Pipeline
{
  public abstract partial class PointProcessor<T>
  {
    private TransformManyBlock<Point<T>, Point<T>> _block;
    private StreamWriter _writer;
    /// <summary>
    /// Holds accepted points only, oldest first; Expand trims it from the front.
    /// </summary>
    private LinkedList<Point<T>> _accumulation;
    private bool _succeeded;

    public TransformManyBlock<Point<T>, Point<T>> Block
    {
      get
      {
        return _block;
      }
      private set
      {
        _block = value;
      }
    }

    protected abstract double Evaluate(T value);

    protected abstract TimeSpan Timeout { get; }

    protected abstract int BufferSize { get; }

    protected abstract double LowerLimit { get; }

    protected abstract double UpperLimit { get; }

    protected abstract string LogPath { get; }

    public PointProcessor()
    {
      _accumulation = new LinkedList<Point<T>>();

      // BoundedCapacity 1 lets the block buffer only one point, so Post can decline and SendAsync
      // waits for room. With the default single degree of parallelism, Expand never runs
      // concurrently on the unsynchronised list.
      Block = new TransformManyBlock<Point<T>, Point<T>>(Expand, new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });

      // The continuation runs whether the block completes or faults, so the log file is closed in
      // both cases.
      Block.Completion.ContinueWith(Finish);
    }

    private void Finish(Task task)
    {
      _writer?.Dispose();
    }

    private double Convert(Point<T> value)
    {
      return Evaluate(value.Value);
    }

    /// <summary>
    /// A value whose difference from the mean of the accumulated earlier values lies outside
    /// LowerLimit..UpperLimit is a spike: it leaves as a timestamp-only point and goes to the log.
    /// Only values younger than Timeout, at most BufferSize of them, are kept for the mean.
    /// </summary>
    private IEnumerable<Point<T>> Expand(Point<T> point)
    {
      if (point.Type != App.Recording.Switch.Off)
        return new[] { point };

      // Drops points older than Timeout relative to the new point, and drops the oldest while the
      // count has reached BufferSize. At most BufferSize - 1 earlier points stay before this one
      // is added.
      while (_accumulation.First != null && (point.Timestamp - _accumulation.First.Value.Timestamp > Timeout || _accumulation.Count >= BufferSize))
        _accumulation.RemoveFirst();

      // With no earlier values the deviation is 0, so the first point passes only if 0 lies within
      // the limits. Example: mean 1.0 m, value 1.5 m and limits -0.3..0.3 give a deviation of 0.5,
      // which is a spike.
      var deviation = _accumulation.Count == 0 ? 0 : Convert(point) - System.Linq.Enumerable.Average(_accumulation, Convert);
      if (deviation >= LowerLimit && deviation <= UpperLimit)
      {
        _accumulation.AddLast(point);
        return new[] { point };
      }

      // The log is opened in append mode on the first spike. With an empty LogPath, spikes are not
      // logged at all.
      if (_writer == null && !string.IsNullOrEmpty(LogPath))
      {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LogPath)));
        _writer = new StreamWriter(LogPath, true);
      }
      _writer?.WriteLine($"{point.Timestamp:o},{Convert(point)},{deviation}");
      _writer?.Flush();
      // The spike leaves as a timestamp-only point and never joins the accumulation, so it cannot
      // shift later means.
      return new[] { new Point<T>(point.Timestamp) };
    }
  }

  /// <summary>
  /// The spike filter on sea surface elevations, set by WaveSpikeFilterConfiguration.
  /// </summary>
  public class WaveSpikeFilter : PointProcessor<Icon.Elements.Waves.SeaSurfaceElevationValue>
  {
    private readonly Icon.Elements.Waves.WaveSpikeFilterConfiguration _configuration;

    public WaveSpikeFilter(Icon.Elements.Waves.WaveSpikeFilterConfiguration configuration)
    {
      _configuration = configuration;
    }

    protected override double Evaluate(Icon.Elements.Waves.SeaSurfaceElevationValue value) => value.SurfaceElevation_m;
    protected override TimeSpan Timeout => TimeSpan.FromSeconds(_configuration.Timeout_Seconds);
    protected override int BufferSize => _configuration.BufferSize;
    protected override double LowerLimit => _configuration.LowerLimit_m;
    protected override double UpperLimit => _configuration.UpperLimit_m;
    protected override string LogPath => _configuration.LogFile;
  }
}
