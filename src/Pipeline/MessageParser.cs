/*
 * Decodes binary telemetry messages. Parse checks a 4-bit checksum held in the low nibble of the
 * first byte, picks a record class from the record type and checks that class's minimum length,
 * and returns null if any step fails. Record classes inherit a bit reader that reads big-endian
 * fields of any width from any bit position. They also use static scaling helpers that turn raw
 * integers into physical values, where an all-ones or most-negative raw value means no data. Apply
 * lets a record copy its decoded values into a StandardWaveParameters, and the base version does
 * nothing.
 */
namespace Pipeline;

using System;
using TelemetryRecords;

internal class MessageParser(byte[] data)
{
    public const int SupportedVersion = 1;
    /// <summary>
    /// Subclasses read this array only through the helpers below, which do no bounds checks, so a
    /// read past the end throws IndexOutOfRangeException.
    /// </summary>
    protected byte[] Data = data;

    /// <summary>
    /// Here the result is always 0 to 15, the high nibble of the first byte. A subclass can
    /// override this to report a wider type, and Parse's switch then uses that value.
    /// </summary>
    public virtual int GetRecordType()
    {
        return Data[0] >> 4;
    }

    public byte GetChecksum()
    {
        // The low nibble of the first byte holds the checksum, and Parse compares it with the 4-bit
        // checksum it computes.
        return (byte)(Data[0] & 0xf);
    }

    private static byte[] ChecksumTable = new byte[16] { 0, 3, 6, 5, 12, 15, 10, 9, 11, 8, 13, 14, 7, 4, 1, 2 };

    // CRC-4 algorithm
    public byte ComputeChecksum()
    {
        // Feeds every nibble of the message through the 16-entry table, high nibble first. Every
        // table entry is below 16, so the result is always 0 to 15.
        byte crc = 0;

        for( var i = 0; i<Data.Length; i++ )
        {
            crc = ChecksumTable[(crc ^ (Data[i] >> 4)) & 0xf];

            // The low nibble of byte 0 is skipped because it holds the stored checksum, which must
            // not feed into its own computation.
            if(i>0)
            {
                crc = ChecksumTable[(crc ^ Data[i]) & 0xf];
            }
        }
        return crc;
    }

    public static MessageParser Parse(byte[] data)
    {
        var message = new MessageParser( data );
        // An empty array has to be rejected before GetChecksum runs, because that method reads
        // Data[0].
        if(data.Length < 1)
        {
            return null;
        }
        // A mismatch returns null before any type dispatch, so a corrupted message never reaches a
        // record constructor.
        if(message.GetChecksum() != message.ComputeChecksum())
        {
            return null;
        }
        // Type 0xF marks a header. If the data is long enough, the message is rebuilt as
        // HeaderRecord, and the switch below calls the virtual GetRecordType on that object. This
        // is the only way types above 15, such as 0xF23, can match a case.
        if(message.GetRecordType() == 0xF)
        {
            if(data.Length < HeaderRecord.HeaderLength)
            {
                return null;
            }
            message = new HeaderRecord(data);
        }
        // Each case checks that class's minimum length first, so a record is only built from an
        // array at least that long. Any unknown type falls to default and returns null.
        switch(message.GetRecordType())
        {
            case SpectrumRecord.SpectrumTypeId:
            {
                if(data.Length < SpectrumRecord.SpectrumLength)
                {
                    return null;
                }
                return new SpectrumRecord(data);
            }
            case DirectionalRecord.DirectionalTypeId:
            {
                if(data.Length < DirectionalRecord.DirectionalLength)
                {
                    return null;
                }
                return new DirectionalRecord(data);
            }
            case CurrentProfileRecord.RecordType:
            case CurrentProfileRecord.AlternateRecordType:
            {
                if(data.Length < CurrentProfileRecord.MinimumLength)
                {
                    return null;
                }
                return new CurrentProfileRecord(data);
            }
            case StatusRecord.RecordType:
            {
                if(data.Length < StatusRecord.MinimumLength)
                {
                    return null;
                }
                return new StatusRecord(data);
            }
            case ParametricRecord.ParametricTypeId:
            {
                if(data.Length < ParametricRecord.ParametricLength)
                {
                    return null;
                }
                return new ParametricRecord(data);
            }
            case SummaryRecord.SummaryTypeId:
            {
                if(data.Length < SummaryRecord.SummaryLength)
                {
                    return null;
                }
                return new SummaryRecord(data);
            }
            case PositionRecord.PositionTypeId:
            {
                if(data.Length < PositionRecord.PositionLength)
                {
                    return null;
                }
                return new PositionRecord(data);
            }
            case WaterTemperatureRecord.RecordType:
            {
                if(data.Length < WaterTemperatureRecord.MinimumLength)
                {
                    return null;
                }
                return new WaterTemperatureRecord(data);
            }
            case CurrentRecord.CurrentTypeId:
            {
                if(data.Length < CurrentRecord.CurrentLength)
                {
                    return null;
                }
                return new CurrentRecord(data);
            }
            case SensorRecord.RecordType:
            {
                if(data.Length < SensorRecord.MinimumLength)
                {
                    return null;
                }
                return new SensorRecord(data);
            }
            case CalibrationRecord.CalibrationTypeId:
            {
                if(data.Length < CalibrationRecord.CalibrationLength)
                {
                    return null;
                }
                return new CalibrationRecord(data);
            }
            case SpectralMomentRecord.SpectralTypeId:
            {
                if(data.Length < SpectralMomentRecord.SpectralLength)
                {
                    return null;
                }
                return new SpectralMomentRecord(data);
            }
            case BatteryRecord.BatteryTypeId:
            {
                if(data.Length < BatteryRecord.BatteryLength)
                {
                    return null;
                }
                return new BatteryRecord(data);
            }
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Reads bitCount bits starting bitPosition bits into Data, most significant bit first. Each
    /// pass masks the unread low bits of the current byte and shifts them into place, and the last
    /// pass shifts right to drop bits beyond the field. Example: position 12 with count 8 takes the
    /// low 4 bits of byte 1 shifted left by 4, then the high 4 bits of byte 2.
    /// </summary>
    public long ReadBits(int bitPosition, int bitCount, bool signed)
    {
        int byteIndex = bitPosition / 8;
        int bitOffset = bitPosition - 8 * byteIndex;
        long result = 0;
        int remaining = bitCount;
        while (remaining != 0)
        {
            int mask = (1 << (8-bitOffset)) - 1;
            long bits = Data[byteIndex] & mask;
            if (8 - bitOffset < remaining)
            {
                result |= bits << (remaining - (8 - bitOffset));
                remaining -= (8 - bitOffset);
            }
            else
            {
                result |= bits >> -(remaining - 8 + bitOffset);
                remaining = 0;
            }
            byteIndex = byteIndex + 1;
            bitOffset = 0;
        }

        // If the field's top bit is set, every bit above bitCount is set too, so a 12-bit raw
        // 0x800 becomes -2048 and 0xFFF becomes -1.
        if (signed)
        {
            long signBit = 1L << (bitCount - 1);
            if ((result & signBit) != 0)
            {
                long extension = -1L ^ ((1L << bitCount) - 1);
                result |= extension;
            }
        }
        return result;
    }

    /// <summary>
    /// The offset is in bytes and the value is big-endian, so bytes 0x12 and 0x34 give 0x1234.
    /// </summary>
    public UInt16 ReadUInt16(int offset)
    {
        return (UInt16)this.ReadBits(8 * offset,16, false );
    }

    public UInt32 ReadUInt32(int offset)
    {
        return (UInt32)this.ReadBits(8 * offset, 32, false);
    }

    /// <summary>
    /// The value is signed, so 0xFFFFFF reads as -1 and 0x800000 reads as -8388608, which is the
    /// value ScaleWithSentinel treats as no data.
    /// </summary>
    public int ReadInt24(int offset)
    {
        return (int)this.ReadBits(8 * offset, 24, true);
    }

    /// <summary>
    /// Maps each byte to the char with the same code, from start up to but not including end, and
    /// stops early at a zero byte.
    /// </summary>
    public string ReadString(int start, int end)
    {
        string result = bp.DeviceInfo.b();
        for(var i = start; i < end; i++)
        {
            if(Data[i] == 0)
            {
                break;
            }
            result += ((Char)(Data[i])).ToString();
        }

        return result;
    }

    /// <summary>
    /// The all-ones raw value is the no-data marker. With 8 bits, raw 255 gives NaN, while raw 10
    /// with scale 0.01 and offset 1.14 gives 1.24.
    /// </summary>
    public static double ScaleLinear(long value, double scale, double offset, int bits)
    {
        if(value != (1L << bits) - 1)
        {
            return value * scale + offset;
        }
        return double.NaN;
    }

    public static double ScaleWithSentinel(long value, double scale, double offset, int bits)
    {
        // For signed fields the most negative value, -(1 << (bits-1)), is the no-data marker.
        if (value != -(1L << (bits-1)))
        {
            return value * scale + offset;
        }
        return double.NaN;
    }

    /// <summary>
    /// Returns scale * offset * sinh(value / offset). With scale 0.001 and offset 457, raw 457
    /// gives 0.457 * sinh(1), about 0.537, and raw 0 gives 0.
    /// </summary>
    public static double ScaleSinh(long value, double scale, double offset, int bits)
    {
        if (value != -(1L << (bits - 1)))
        {
            return scale * offset * Math.Sinh(value / offset);
        }
        return double.NaN;
    }

    /// <summary>
    /// Follows an exponential curve that maps raw 0 to 0 and the maximum, 2^bits - 3, to exactly
    /// scale. The all-ones raw value gives NaN.
    /// </summary>
    public static double ScaleExponential(long value, double scale, double offset, int bits)
    {

        uint maximum = (uint)((1 << bits) - 3);
        if (value != ((1L << bits) - 1))
        {
            return scale * (Math.Exp(value / offset) - 1) / (Math.Exp(maximum / offset) - 1);
        }
        return double.NaN;
    }

    /// <summary>
    /// Records that carry wave data override this to fill fields of parameters. A record without an
    /// override leaves parameters unchanged.
    /// </summary>
    public virtual void Apply(Icon.Elements.Waves.StandardWaveParameters parameters)
    {        
    }
}
