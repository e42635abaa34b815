using System;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;

namespace Pipeline
{
    public partial class ThrottledTransform<TValue>
    {
        /// <summary>
        /// Link upstream and downstream blocks to this block; the instance holds no other public
        /// surface.
        /// </summary>
        public TransformBlock<Point<TValue>, Point<TValue>> GetBlock()
        {
            return block;
        }

        private void SetBlock(TransformBlock<Point<TValue>, Point<TValue>> value)
        {
            block = value;
        }

        public ThrottledTransform(TimeSpan interval)
        {
            this.interval = interval;
            // BoundedCapacity 1 holds at most one point at a time, so linked sources wait and Post
            // is declined while a point is in flight.
            SetBlock(new TransformBlock<Point<TValue>, Point<TValue>>(Throttle, new ExecutionDataflowBlockOptions
            {
                BoundedCapacity = 1
            }));
        }

        private TransformBlock<Point<TValue>, Point<TValue>> block;

        private readonly TimeSpan interval;

        private DateTimeOffset? lastPassed;

        /// <summary>
        /// A value passes when at least interval has gone by since the last value that passed;
        /// any other point goes on as a marker of its time.
        /// </summary>
        private Point<TValue> Throttle(Point<TValue> point)
        {
            if (point.Type == App.Recording.Switch.Off && (lastPassed == null || point.Timestamp - lastPassed.Value >= interval))
            {
                lastPassed = point.Timestamp;
                return point;
            }
            return new Point<TValue>(point.Timestamp);
        }
    }
}
