/*
 * Cuts a point stream into intervals aligned to multiples of Interval and hands each closed
 * interval to Aggregate. Value points are buffered in arrival order; when an incoming point's
 * floored time reaches nextDeadline, the buffered points up to that deadline are aggregated, the
 * deadline moves on one Interval and points older than Retention are trimmed. Every call ends with
 * a marker at nextDeadline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;

namespace App.Recording
{
    public abstract class WindowAggregator<T0, T1>
    {
        private LinkedList<Point<T0>> buffer = new LinkedList<Point<T0>>();
        private bool isFirst = true;
        private DateTimeOffset nextDeadline;
        protected abstract void Aggregate(DateTimeOffset deadline, IEnumerable<Point<T0>> input, LinkedList<Point<T1>> output);
        protected abstract TimeSpan Interval { get; }
        protected abstract TimeSpan Retention { get; }
        protected abstract bool ShouldEmit { get; }
        public TransformManyBlock<Point<T0>, Point<T1>> Output { get; private set; }

        public WindowAggregator()
        {
            Output = new TransformManyBlock<Point<T0>, Point<T1>>(Process, new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });
        }

        protected virtual IEnumerable<Point<T1>> Process(Point<T0> point)
        {
            var output = new LinkedList<Point<T1>>();
            var current = Floor(point.Timestamp);
            if (isFirst)
            {
                nextDeadline = Floor(point.Timestamp) + Interval;
                isFirst = false;
            }
            if (point.Type == Switch.Off)
                buffer.AddLast(point);
            // Interval 1 min, nextDeadline 10:01, point at 10:03:30: with ShouldEmit the missed
            // deadlines are skipped and only 10:03 is flushed; otherwise 10:01, 10:02 and 10:03
            // are each flushed. Either way nextDeadline ends at 10:04.
            while (nextDeadline <= current)
            {
                if (nextDeadline < current && ShouldEmit)
                {
                    nextDeadline = current;
                    Trim();
                }
                Flush(nextDeadline, output);
            }
            output.AddLast(new Point<T1>(nextDeadline));
            return output;
        }

        private DateTimeOffset Floor(DateTimeOffset timestamp)
        {
            // Subtracting one tick puts an exact boundary in the earlier interval: with 1 min,
            // 10:01:00 floors to 10:00.
            return new DateTimeOffset(Interval.Ticks * ((timestamp.Ticks - 1L) / Interval.Ticks), TimeSpan.Zero);
        }

        private void Flush(DateTimeOffset deadline, LinkedList<Point<T1>> output)
        {
            // TakeWhile stops at the first later point, so points must arrive in timestamp order.
            Aggregate(deadline, buffer.TakeWhile(p => p.Timestamp <= deadline), output);
            nextDeadline = deadline + Interval;
            Trim();
        }

        private void Trim()
        {
            var retentionLimit = nextDeadline - Retention;
            while (buffer.First != null && buffer.First.Value.Timestamp <= retentionLimit)
            {
                buffer.RemoveFirst();
            }
        }
    }
}
