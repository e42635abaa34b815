/*
 * Turns a window of buffered points into a fixed grid of slots before handing it to Emit.
 * Aggregate asks the subclass for the sample interval, makes Retention / interval slots ending at
 * the deadline, and fills them from the newest inputs backwards, re-stamping each value to its
 * slot time and leaving null where no sample fits. With Retention 60 s and interval 10 s there are
 * six slots, from deadline − 50 s through deadline.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
using System.Linq;
namespace App.Recording
{
    public abstract class SampledAggregator<T0, T1> : WindowAggregator<T0, T1>
    {
        protected abstract void Emit(DateTimeOffset deadline, TimeSpan interval, Point<T0>[] rollingDatas, LinkedList<Point<T1>> output);
        protected abstract bool TryDetectInterval(IEnumerable<Point<T0>> input, out TimeSpan interval);

        protected override void Aggregate(DateTimeOffset deadline, IEnumerable<Point<T0>> input, LinkedList<Point<T1>> output)
        {
            if (!TryDetectInterval(input, out var interval))
                return;
            var filteredRollingDataCount = input.Count();
            // Integer division truncates, so an interval longer than Retention gives no slots.
            var lengthOfRollingDatas = (int)(Retention.Ticks / interval.Ticks);
            var rollingDatas = new Point<T0>[lengthOfRollingDatas];
            var timestampOfRollingDatas = Enumerable.Range(0, lengthOfRollingDatas).Select(i => deadline.AddTicks(-(lengthOfRollingDatas - 1 - i) * interval.Ticks)).ToArray();
            if (filteredRollingDataCount >= lengthOfRollingDatas)
            {
                // With enough inputs, the newest ones are mapped onto the slots in order and their
                // own timestamps are discarded.
                rollingDatas = input.Skip(filteredRollingDataCount - lengthOfRollingDatas).Zip(timestampOfRollingDatas, (v, t) => new Point<T0>(t, v.Value)).ToArray();
            }
            else
            {
                var filteredRollingData = input.ToArray();
                var filteredRollingDataIndex = filteredRollingData.Length - 1;
                for (int i = lengthOfRollingDatas - 1; i >= 0; i--)
                {
                    if (filteredRollingDataIndex < 0)
                        rollingDatas[i] = null;
                    else
                    {
                        // An input goes into a slot only if the deadline minus its age behind the
                        // newest input reaches the slot time. Interval 10 s with inputs at t and t
                        // − 25 s: slot D takes t, slots D − 10 s and D − 20 s stay null, slot D −
                        // 30 s takes the older one.
                        if (deadline - (filteredRollingData[filteredRollingData.Length - 1].Timestamp - filteredRollingData[filteredRollingDataIndex].Timestamp) >= timestampOfRollingDatas[i])
                        {
                            rollingDatas[i] = new Point<T0>(timestampOfRollingDatas[i], filteredRollingData[filteredRollingDataIndex--].Value);
                        }
                        else
                        {
                            rollingDatas[i] = null;
                        }
                    }
                }
            }
            Emit(deadline, interval, rollingDatas, output);
        }

        double CalculateVariance(IEnumerable<Point<T0>> rollingDatas, IEnumerable<DateTimeOffset> timestampOfRollingDatas)
        {
            return rollingDatas.Zip(timestampOfRollingDatas, (v, t) => v == null ? 0d : (v.Timestamp - t).Duration().TotalSeconds).Sum();
        }
        protected SampledAggregator() : base()
        {

        }
    }
}
