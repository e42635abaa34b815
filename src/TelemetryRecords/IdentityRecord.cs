/*
 * Reads fixed bit fields of a timestamped record. These are a two-byte text version, raw 48-bit
 * values, and 8- and 32-bit fields scaled through ScaleLinear, where an all-ones field means no
 * data.
 */
namespace TelemetryRecords;

using System;
using Pipeline;

internal class IdentityRecord(byte[] data) : TimestampedRecord(data)
{
    public string GetRecordVersion()
    {
        return ReadString(8, 10);
    }

    public Int64 ComputeChecksum()
    {
        return ReadBits(144, 48, false);
    }

    public Int64 GetEndTime()
    {
        return ReadBits(192, 48, false);
    }

    /// <summary>
    /// An all-ones 32-bit duration gives NaN, which is returned as TimeSpan.MinValue, so callers
    /// must test for that value.
    /// </summary>
    public TimeSpan GetDuration()
    {
        var seconds = MessageParser.ScaleLinear(ReadBits(240, 32, false), 1, 0, 32);
        if (!Double.IsNaN(seconds))
        {
            return TimeSpan.FromSeconds(seconds);
        }
        return TimeSpan.MinValue;
    }

    public double GetSignificantPeriod()
    {
        return MessageParser.ScaleLinear( ReadBits(272, 32, false), 1, 0, 32);
    }

    public double GetPeakPeriod()
    {
        return MessageParser.ScaleLinear(ReadBits(304, 32, false), 1, 0, 32); 
    }

    /// <summary>
    /// Raw 10 gives 210 here. For comparison, raw 14 gives 7.4 in GetConfidence and raw 2 gives
    /// 7200 in GetRecordingHours.
    /// </summary>
    public double GetQualityIndex()
    {
        return MessageParser.ScaleLinear(ReadBits(336, 8, false), 1, 200, 8);
    }

    public double GetConfidence()
    {
        return MessageParser.ScaleLinear(ReadBits(344, 8, false), 1.0/10, 6, 8);
    }

    public double GetStatusFlags()
    {
        return MessageParser.ScaleLinear(ReadBits(352, 8, false), 1, 0, 8);
    }

    public double GetErrorCount()
    {
        return MessageParser.ScaleLinear(ReadBits(360, 8, false), 1, 0, 8);
    }

    public double GetRecordingHours()
    {
        return MessageParser.ScaleLinear(ReadBits(368, 8, false), 3600, 0, 8);
    }


}
