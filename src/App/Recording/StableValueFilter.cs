/*
 * Holds value points back by Tolerance and replaces runs of unchanging values with MakePoint
 * output. Incoming values are buffered; once a point's timestamp minus Tolerance passes them they
 * are released, either as MakePoint output while a run is active and the value still matches
 * firstValue, or through ValueValidation, which swaps invalid values for MakePoint output. A run
 * becomes active when the buffer holds at least two values all equivalent to the first. Without a
 * Tolerance each point passes straight through, value points after validation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;

namespace App.Recording
{
    public abstract class StableValueFilter<T0>
    { 
        public TransformManyBlock<Point<T0>, Point<T0>> Output { get; private set; }
        protected abstract TimeSpan? Tolerance { get; }
        /// <summary>
        /// While true, released values equivalent to firstValue are replaced; the first
        /// non-equivalent release clears it, and firstValue is re-read from the buffer only while
        /// it is false.
        /// </summary>
        private bool isFiltered = false;
        private T0 firstValue;
        private LinkedList<Point<T0>> buffer = new LinkedList<Point<T0>>();
        protected abstract bool AreEquivalent(T0 previousValue, T0 value);
        protected abstract bool IsValid(T0 value);
        protected abstract Point<T0> MakePoint(DateTimeOffset timestamp);
        private INotifier filteringTracker;
        private INotifier validationTracker;
        private INotifier replacementTracker;
        public StableValueFilter()
        {
            Output = new TransformManyBlock<Point<T0>, Point<T0>>(Filter, new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });
        }
        /// <summary>
        /// Until Bind is called the three notifiers are null and the ?. calls below skip
        /// notification.
        /// </summary>
        public void Bind(SourceRegistry trackerList, string parameter)
        {
            replacementTracker = trackerList.Register(Resources2.StringTable.GetText0(), parameter, Resources2.StringTable.GetText1(), v => 0 != v, Resources2.StringTable.GetText2(), Resources2.StringTable.GetText2());
            filteringTracker = trackerList.Register(Resources2.StringTable.GetText0(), parameter, Resources2.StringTable.GetText3(), v => 0 != v, Resources2.StringTable.GetText2(), Resources2.StringTable.GetText2());
            validationTracker = trackerList.Register(Resources2.StringTable.GetText0(), parameter, Resources2.StringTable.GetText4(), v => 0 == v, Resources2.StringTable.GetText2(), Resources2.StringTable.GetText2());
        }
        IEnumerable<Point<T0>> Filter(Point<T0> point)
        {
            var newPointList = new LinkedList<Point<T0>>();
            if (!Tolerance.HasValue)
            {
                if(point.Type == Switch.Off)
                    newPointList.AddLast(ValueValidation(point));
                else
                    newPointList.AddLast(point);
                return newPointList;
            }
            if(point.Type == Switch.Off)
                buffer.AddLast(point);
            // Example: Tolerance 5 min, equivalent values at 9:56 and 9:58 start a run; when a
            // 10:03 point moves the deadline to 9:58, both leave as MakePoint output instead of
            // their values.
            var filteringDeadline = point.Timestamp - Tolerance.Value;
            while (buffer.First != null && buffer.First.Value.Timestamp <= filteringDeadline)
            {
                if (isFiltered && AreEquivalent(firstValue, buffer.First.Value.Value))
                {
                    filteringTracker?.Notify(1);
                    newPointList.AddLast(MakePoint(buffer.First.Value.Timestamp));
                }
                else
                {
                    isFiltered = false;
                    newPointList.AddLast(ValueValidation(buffer.First.Value));
                }
                buffer.RemoveFirst();
            }
            if (!isFiltered)
            {
                var index = 0;
                isFiltered = true;
                foreach (var p in buffer)
                {
                    if(index == 0)
                    {
                        firstValue = p.Value;
                    }
                    else if (!AreEquivalent(firstValue, p.Value))
                    {
                        isFiltered = false;
                        break;
                    }
                    index++;
                }
                // A single buffered value cannot start a run.
                if(index < 2)
                {
                    isFiltered = false;
                }
            }
            // The marker tells downstream blocks that nothing at or before the deadline is still
            // pending here.
            newPointList.AddLast(new Point<T0>(filteringDeadline));
            return newPointList;
        }
        Point<T0> ValueValidation(Point<T0> point)
        {
            if (IsValid(point.Value))
            {
                validationTracker?.Notify(1);
                return point;
            }
            replacementTracker?.Notify(1);
            return MakePoint(point.Timestamp);
        }
    }
}
