/*
 * Decodes a 27-byte parametric message: a version byte at bit 64, then twelve 12-bit fields packed
 * back to back from bit 72. WaveParameterAssembler.Assemble copies most of these fields.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class ParametricRecord : TimestampedRecord
    {
        public const int ParametricTypeId = 3877;
        public const int ParametricLength = 27;

        public ParametricRecord( byte[] data ) : base( data )
        {
        }

        public double GetRecordVersion()
        {
            // Bits 64 to 71 are byte 8, right after the 16-bit value at bytes 6 and 7.
            return MessageParser.ScaleLinear( ReadBits( 64, 8, false ), 1, 0, 8 );
        }

        public double H4rm0()
        {
            // 12 bits at a 0.01 step give 0 to 40.95.
            return MessageParser.ScaleLinear( ReadBits( 72, 12, false ), 0.01, 0, 12 );
        }

        public double PeriodTi()
        {
            return MessageParser.ScaleLinear( ReadBits( 84, 12, false ), 0.01, 0, 12 );
        }

        public double PeriodTe()
        {
            return MessageParser.ScaleLinear( ReadBits( 96, 12, false ), 0.01, 0, 12 );
        }

        public double PeriodT1()
        {
            return MessageParser.ScaleLinear( ReadBits( 108, 12, false ), 0.01, 0, 12 );
        }

        public double PeriodT2()
        {
            return MessageParser.ScaleLinear( ReadBits( 120, 12, false ), 0.01, 0, 12 );
        }

        public double PeriodT3()
        {
            return MessageParser.ScaleLinear( ReadBits( 132, 12, false ), 0.01, 0, 12 );
        }

        public double PeriodTc()
        {
            return MessageParser.ScaleLinear( ReadBits( 144, 12, false ), 0.01, 0, 12 );
        }

        public double PeakEnhancement()
        {
            // Assemble stores the reciprocal of this value as Qp.
            return MessageParser.ScaleLinear( ReadBits( 156, 12, false ), 0.0002442598925256473, 0, 12 );
        }

        public double PeriodTp()
        {
            return MessageParser.ScaleLinear( ReadBits( 168, 12, false ), 0.01, 0, 12 );
        }

        public double Depth()
        {
            // This is the only exponential field here, decoded with the same arguments as
            // SpectrumRecord.DensityScale; Assemble does not read it.
            return MessageParser.ScaleExponential( ReadBits( 180, 12, false ), 5000, 200, 12 );
        }

        public double PeakDirection()
        {
            // Returns radians; Assemble turns this value and PeakSpread into degrees.
            return MessageParser.ScaleLinear( ReadBits( 192, 12, false ), 0.0015343553863686413, 0, 12 );
        }

        public double PeakSpread()
        {
            // Ends at bit 215, the last bit of byte 26, so the twelve fields fill the 27 bytes
            // exactly.
            return MessageParser.ScaleLinear( ReadBits( 204, 12, false ), 0.00038358884659216034, 0, 12 );
        }
    }
}
