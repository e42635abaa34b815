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
    /// <summary>
    /// Filtered points are accumulated here before being emitted; the writer is only disposed when
    /// the block completes.
    /// </summary>
    private TransformManyBlock<Point<T>, Point<T>> _block;
    private StreamWriter _writer;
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

      // BoundedCapacity of 1 makes senders wait until the current point has been expanded.
      Block = new TransformManyBlock<Point<T>, Point<T>>(Expand, new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });

      // Runs whether the block completes normally or faults, so the log writer is always released.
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
  }
}
