/*
 * Declares the shared contracts for the recording code: an event source that also exposes a
 * current value, a notifier, lifecycle and priority enums, and TPL Dataflow contracts. In those
 * contracts, propagators turn Point<FileEntry> messages into Point<TOutput>, and targets consume
 * Point<T>.
 */
using Icon.Elements.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;

#nullable disable
namespace App.Recording
{
  public interface IEventSource<T>
  {
    void Subscribe(EventHandler handler);

    void Unsubscribe(EventHandler handler);

    T Current { get; }
  }

  public enum Switch
  {
    Off,
    On,
  }

  public interface INotifier
  {
    void Notify(int value);
  }

  public enum Priority
  {
    Low,
    Normal,
    High,
  }

  public enum Lifecycle
  {
    Idle,
    Running,
    Paused,
    Stopped,
    Failed,
  }

  public interface IPointPropagator<TOutput>
  {
    /// <summary>
    /// The input type is fixed to FileEntry while the output type varies, so any implementation can
    /// be linked after a block that produces Point&lt;FileEntry&gt;.
    /// </summary>
    IPropagatorBlock<Point<FileEntry>, Point<TOutput>> Propagator { get; }

    StatusParameter[] Statuses { get; }
  }

  public interface IPointTarget<T>
  {
    ITargetBlock<Point<T>> Target { get; }

    System.Threading.Tasks.Task Completion { get; }
  }

  public enum Stage
  {
    Created,
    Started,
    Active,
    Suspended,
    Closed,
  }

  public interface ITargetRegistry
  {
    void Start();

    void Stop();

    /// <summary>
    /// Because this is a HashSet, adding the same block twice keeps one entry; membership uses the
    /// blocks' own equality, which is reference equality unless overridden.
    /// </summary>
    HashSet<ITargetBlock<Point<FileEntry>>> Targets { get; }
  }

  public enum Operation
  {
    Read,
    Write,
    Append,
    Delete,
  }
}
