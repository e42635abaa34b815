/*
 * Derived sources push points into a buffer that holds at most 1000 of them. Start launches a loop
 * that takes each point out, passes its content length to the registered notifier when the point
 * type is Switch.Off, and sends the point to every registered target. When Stop completes the
 * buffer and it runs empty, ReceiveAsync throws InvalidOperationException, which ends the loop.
 * The buffer's completion continuation then completes every target.
 */
namespace App.Acquisition {
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Threading.Tasks.Dataflow;
    using App.Recording;
    using Icon.Elements.Common;

    public abstract class DataflowSourceBase : ITargetRegistry {
        public DataflowSourceBase(SourceRegistry registry, string topic) {
            // The notifier is registered with a predicate that holds only for zero;
            // ReceiveLoopAsync later feeds it content lengths.
            this.notifier = registry.Register(
                Resources2.StringTable.GetText82(), topic, Resources2.StringTable.GetText83(), value => value == 0,
                Resources2.StringTable.GetText2(), Resources2.StringTable.GetText2());
        }

        public HashSet<ITargetBlock<Point<FileEntry>>> Targets => this.targets;

        private void CompleteTargets(Task completion) {
            foreach (var item in this.Targets) {
                item.Complete();
            }
        }

        public virtual void Start() {
            this.buffer.Completion.ContinueWith(CompleteTargets);
            // Not awaited: the loop runs on its own until the buffer is completed and drained.
            this.ReceiveLoopAsync();
        }

        public virtual void Stop() {
            this.buffer.Complete();
        }

        private async Task BroadcastAsync(Point<FileEntry> point) {
            var list = new List<Task>();
            foreach (var item in this.Targets) {
                list.Add(item.SendAsync(point));
            }

            // Waiting on every send before taking the next point keeps the order per target. When
            // a target is slow, the buffer fills and producers are held back.
            await Task.WhenAll(list);
        }

        private async Task ReceiveLoopAsync() {
            while (true) {
                try {
                    var point = await this.buffer.ReceiveAsync();
                    if (point.Type == Switch.Off && this.notifier != null) {
                        this.notifier.Notify(point.Value.Content.Length);
                    }

                    await this.BroadcastAsync(point);
                }
                catch (InvalidOperationException) {
                    break;
                }
            }
        }

        protected BufferBlock<Point<FileEntry>> buffer = new(new DataflowBlockOptions() { BoundedCapacity = 1000 });
        private readonly HashSet<ITargetBlock<Point<FileEntry>>> targets = new();
        private readonly INotifier notifier;
    }
}
