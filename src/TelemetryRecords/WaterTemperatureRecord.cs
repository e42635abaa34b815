/*
 * Decodes a 16-bit water temperature in hundredths of a kelvin from bytes 8 and 9, which lie
 * within MinimumLength 10. Apply stores it in Celsius unless the raw value is 0xFFFF.
 */
namespace TelemetryRecords;

using System;
using Pipeline;

internal class WaterTemperatureRecord : TimestampedRecord
{
    public const int RecordType = 0xF81;
    public const int MinimumLength = 10;

    public WaterTemperatureRecord(byte[] data) : base(data)
    {

    }

    public double GetTemperature()
    {
        return MessageParser.ScaleLinear(ReadUInt16(8), 1.0/100, 0, 16);

    }

    public override void Apply(Icon.Elements.Waves.StandardWaveParameters parameters)
    {
        if (!Double.IsNaN(GetTemperature()))
        {
            parameters.WaterTemperature_degC = (GetTemperature() - 273.15); 
        }
    }
}
