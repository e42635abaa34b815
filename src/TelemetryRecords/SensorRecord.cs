/*
 * Decodes a sensor record whose 12-, 8-, 24- and 16-bit fields run from bit 64 to bit 240, all
 * within the 30 bytes of MinimumLength. Apply copies every value that is not no-data into
 * StandardWaveParameters, converting radians to degrees, kelvin to Celsius and seconds to weeks.
 */
namespace TelemetryRecords;

using System;
using Pipeline;


internal class SensorRecord(byte[] data) : TimestampedRecord(data)
{
    /// <summary>
    /// This value is wider than the 4-bit type in the first byte's high nibble, so Parse can only
    /// match it through an overriding GetRecordType.
    /// </summary>
    public const int RecordType = 0xFB0;
    public const int MinimumLength = 30;

    public double GetRecordVersion()
    {
        return MessageParser.ScaleLinear( ReadBits(64, 12, false), 1.0/100, 0, 12 );
    }

    public double ComputeChecksum()
    {
        return MessageParser.ScaleLinear(ReadBits(76, 12, false), 1.0/100, 0, 12 );
    }

    public double GetHeightSignificant()
    {
        return MessageParser.ScaleLinear(ReadBits(88, 12, false), 1.0 / 100, 0, 12);
    }

    public double GetHeightAverage()
    {
        return MessageParser.ScaleLinear(ReadBits(100, 12, false), 1.0 / 100, 0, 12);
    }

    public double GetPeriodMean()
    {
        return MessageParser.ScaleLinear(ReadBits(112, 12, false), 2.0 * Math.PI / 4095, 0, 12);
    }

    public double GetPeriodPeak()
    {
        return MessageParser.ScaleLinear(ReadBits(124, 12, false), Math.PI / 8190, 0, 12);
    }


    public double GetDirection()
    {
        return MessageParser.ScaleLinear(ReadBits(140, 8, false), 1.0 / 100, 1.14, 8);
    }

    public double GetLatitude()
    {
        // A step of pi/2^24 maps the signed range ±2^23 to ±pi/2. Raw 4194304 is pi/4, which Apply
        // turns into 45 degrees.
        return MessageParser.ScaleWithSentinel(ReadInt24(18), Math.PI / 16777216, 0, 24);

    }

    public double GetLongitude()
    {
        // Twice the latitude's step, so the raw range spans ±pi.
        return MessageParser.ScaleWithSentinel(ReadInt24(21), Math.PI / 8388608, 0, 24);
    }

    public TimeSpan GetBatteryLife()
    {
        // Each raw unit is one week in seconds, so raw 3 gives 21 days and Apply stores 3 weeks.
        // Raw 255 gives TimeSpan.MinValue.
        var seconds = MessageParser.ScaleLinear(ReadBits(192,8, false), 604800, 0, 8);
        if(!Double.IsNaN(seconds))
        {
            return TimeSpan.FromSeconds(seconds);
        }
        return TimeSpan.MinValue;
    }

    public double GetWaterTemperature()
    {
        // The value is in hundredths of a kelvin, so raw 29315 gives 293.15, which Apply stores as
        // 20 °C.
        return MessageParser.ScaleLinear(ReadUInt16(25), 1.0 / 100, 0, 16);
    }

    public double GetCurrentSpeed()
    {
        return MessageParser.ScaleLinear(ReadBits(216, 12, false), 1.0/1000, 0, 12); 
    }

    public double GetCurrentDirection()
    {
        return MessageParser.ScaleLinear(ReadBits(228, 12, false), 2.0 * Math.PI / 4095, 0, 12); 
    }

    public override void Apply(Icon.Elements.Waves.StandardWaveParameters parameters)
    {
        // Each getter is called twice. A NaN or MinValue result leaves the existing parameter
        // value untouched.
        if (!Double.IsNaN(GetLatitude()))
        {
            parameters.SensorLatitude_degN = (GetLatitude() * 180 / Math.PI);
        }
        if (!Double.IsNaN(GetLongitude()))
        {
            parameters.SensorLongitude_degE = (GetLongitude() * 180 / Math.PI);
        }
        if((GetBatteryLife() != TimeSpan.MinValue))
        {
            parameters.Battery_OperationalLife_weeks = (GetBatteryLife().TotalDays / 7);
        }
        if (!Double.IsNaN(GetWaterTemperature()))
        {
            parameters.WaterTemperature_degC = (GetWaterTemperature() - 273.15);
        }
        if (!Double.IsNaN(GetCurrentSpeed()))
        {
            parameters.Current_Speed_mps = (GetCurrentSpeed());
        }
        if (!Double.IsNaN(GetCurrentDirection()))
        {
            parameters.Current_Dir_degTo = (GetCurrentDirection() * 180 / Math.PI);
        }
    }
}
