namespace TelemetryRecords;

using Pipeline;

internal class CurrentProfileRecord : TimestampedRecord
{
    public const int AlternateRecordType = 3880;
    public const int RecordType = 3874;
    public const int MinimumLength =459;

    public CurrentProfileRecord(byte[] data) : base(data)
    {
        // Constructing the record reads the first cell, so a message with too few bits makes the
        // constructor throw.
        var secondNormalizedMoment = Cell(0).GetSecondNormalizedMoment();

    }

    public ProfileCell Cell(int index)
    {
        return new ProfileCell(this, index);
    }

    public class ProfileCell(CurrentProfileRecord record, int index)
    {
        readonly CurrentProfileRecord owner = record;
        readonly int cellIndex = index;

        public double GetSecondMoment()
        {
            // Each profile cell is 36 bits after a 72-bit header: second moment, second normalised
            // moment and shape factor, 12 bits each. Cell 2 starts at bit 144.
            return MessageParser.ScaleWithSentinel(owner.ReadBits(72 + (36 * cellIndex), 12, true), 1.0 / 2047, 0, 12);
        }

        public double GetSecondNormalizedMoment()
        {
            // The sign of the second normalised moment depends on the record type: 3874 negates it
            // and 3880 keeps it.
            return (owner.GetRecordType() == RecordType ? -1 : 1) * MessageParser.ScaleWithSentinel(owner.ReadBits(72 + (36 * cellIndex) + 12, 12, true), 1.0 / 2047, 0, 12);
        }

        public double GetShapeFactor()
        {
            // The shape factor runs from 0 for raw 0 to 25 for raw 4093; raw 4095 gives NaN.
            return MessageParser.ScaleExponential(owner.ReadBits(72 + (36 * cellIndex) + 24, 12, false), 25, 2121.5841, 12);
        }
    }

    public double GetRecordVersion()
    {
        // Byte 8 read as a plain count; 255 gives NaN.
        return MessageParser.ScaleLinear(ReadBits(64, 8, false), 1, 0, 8);

    }
}
