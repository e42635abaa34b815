/*
 * Decodes a status record with a 24-bit version, a 16-bit value and six 12-bit channels, ending at
 * bit 176, which is the 22 bytes of MinimumLength. It does not override Apply, so it adds nothing
 * to the wave parameters.
 */
namespace TelemetryRecords;

using System;
using Pipeline;

internal class StatusRecord(byte[] data) : TimestampedRecord(data)
{
    public const int RecordType = 0xF23;
    public const int MinimumLength = 22;

    public int GetRecordVersion()
    {
        return (Int32)ReadBits( 64, 24, false );
    }

    public double ComputeChecksum()
    {
        return MessageParser.ScaleLinear(ReadBits(88, 16, false), 1, 0, 16);
    }

    public double GetChannel1Value()
    {
        // Channels sit 12 bits apart starting at bit 104. ScaleSinh with scale 0.001 and offset
        // 457 maps raw 914 to 0.457 * sinh(2), about 1.66.
        return MessageParser.ScaleSinh(ReadBits(104, 12, false), 1.0 / 1000, 457, 12); 
    }

    public double GetChannel2Value()
    {
        return MessageParser.ScaleSinh(ReadBits(116, 12, false), 1.0 / 1000, 457, 12);
    }

    public double GetChannel3Value()
    {
        return MessageParser.ScaleSinh(ReadBits(128, 12, false), 1.0 / 1000, 457, 12);
    }

    public double GetChannel4Value()
    {
        return MessageParser.ScaleSinh(ReadBits(140, 12, false), 1.0 / 1000, 457, 12); 
    }

    public double GetChannel5Value()
    {
        return MessageParser.ScaleSinh(ReadBits(152, 12, false), 1.0 / 1000, 457, 12);
    }

    public double GetChannel6Value()
    { 
        return MessageParser.ScaleSinh(ReadBits(164, 12, false), 1.0 / 1000, 457, 12); 
    }

}
