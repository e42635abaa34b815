/*
 * Records value points through a single-slot action block: the newest is kept in LastPoint, and
 * History keeps entries at least a minute apart covering the last 12 hours, all under a lock on
 * History for readers that lock it too.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;

namespace App.Recording
{
    public class ThrottledHistoryBuffer<T0> : IPointTarget<T0>
    {
        private readonly ActionBlock<Point<T0>> actionBlock;
        public ITargetBlock<Point<T0>> Target => actionBlock;
        public LinkedList<Point<T0>> History { get; private set; } = new LinkedList<Point<T0>>();
        public Point<T0> LastPoint { get; private set; }
        public Task Completion => actionBlock.Completion;

        public ThrottledHistoryBuffer()
        {
            actionBlock = new ActionBlock<Point<T0>>(Record, new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });
        }

        private void Record(Point<T0> point)
        {
            lock (History)
            {
                if (point.Type == Switch.Off)
                {
                    LastPoint = point;
                    // Points at 10:00:00, 10:00:30 and 10:01:00 store the first and the last.
                    if (History.Count == 0 || (point.Timestamp - History.Last.Value.Timestamp).TotalMinutes >= 1)
                    {
                        History.AddLast(point);
                    }
                }
                // Trimming also runs for markers, so history ages out even when no values arrive;
                // the cutoff follows the incoming timestamp.
                while (History.Count != 0 && History.First.Value.Timestamp < point.Timestamp.AddHours(-12d))
                {
                    History.RemoveFirst();
                }
            }
        }
    }
}
