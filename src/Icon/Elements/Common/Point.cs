/*
 * A timestamped sample: the two-argument constructor makes a value point typed Switch.Off, the
 * timestamp-only one a marker typed Switch.On with a default Value.
 */
using System;
using App.Recording;

namespace Icon.Elements.Common
{
    public class Point<T>
    {
        public Point(DateTimeOffset timestamp, T value)
        {
            Timestamp = timestamp;
            Value = value;
            Type = Switch.Off;
        }
        public Point(DateTimeOffset timestamp)
        {
            Timestamp = timestamp;
            Type = Switch.On;
        }
        public DateTimeOffset Timestamp { get; set; }
        public T Value { get; set; }
        public Switch Type { get; set; }
    }
}
