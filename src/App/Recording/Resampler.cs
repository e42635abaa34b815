/*
 * Spreads values that share a timestamp evenly over the sampling interval. Values are gathered per
 * timestamp and flushed only when a newer timestamp arrives. On a flush they are spaced backwards
 * from their timestamp and followed by a marker point at it.
 */
using System;
using System.Collections.Generic;
using Icon.Elements.Common;
using Icon.Elements.Common.Drivers;

namespace App.Recording
{
    public class Resampler<T>
    {
        TimeSpan samplingInterval;
        DateTimeOffset lastInstant = DateTimeOffset.MinValue;
        DateTimeOffset lastSamplingInstant = DateTimeOffset.MinValue;
        readonly LinkedList<T> bucket = new LinkedList<T>();

        public System.Threading.Tasks.Dataflow.TransformManyBlock<Point<T>, Point<T>> Block { get; private set; }

        public Resampler(TimeSpan samplingInterval)
        {
            Block = new System.Threading.Tasks.Dataflow.TransformManyBlock<Point<T>, Point<T>>(OnPoint,
                new System.Threading.Tasks.Dataflow.ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });
            this.samplingInterval = samplingInterval;
        }

        private async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<Point<T>>> OnPoint(Point<T> currentPoint)
        {
            var ret = new LinkedList<Point<T>>();
            // Equal or older timestamps skip the flush and join the current bucket. With a 100 ms
            // interval, three values at 10.0 s and lastSamplingInstant at 9.5 s, the values get
            // 9.8, 9.9 and 10.0 s; times at or before lastSamplingInstant are pushed forward by
            // whole intervals.
            if (currentPoint.Timestamp > lastInstant)
            {
                int i = bucket.Count - 1;
                foreach (var e in bucket)
                {
                    DateTimeOffset upsampled = lastInstant.AddTicks(-i * samplingInterval.Ticks);
                    while (upsampled <= lastSamplingInstant)
                        upsampled += samplingInterval;
                    ret.AddLast(new Point<T>(upsampled, e));
                    i--;
                }
                bucket.Clear();
                if (lastInstant != DateTimeOffset.MinValue)
                    ret.AddLast(new Point<T>(lastInstant));
                lastSamplingInstant = lastInstant;
                lastInstant = currentPoint.Timestamp;
            }
            // Only Switch.Off points add a value; other points can still trigger a flush.
            if (currentPoint.Type == Switch.Off)
                bucket.AddLast(currentPoint.Value);
            return ret;
        }
    }
}
