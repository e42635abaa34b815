/*
 * Decodes a spectrum message: a 12-bit scale at bit 72 and a 12-bit relative density per bin from
 * bit 88. Assemble multiplies the two together for each bin.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class SpectrumRecord : TimestampedRecord
    {
        public const int SpectrumTypeId = 3872;
        public const int SpectrumLength = 161;

        public SpectrumRecord( byte[] data ) : base( data )
        {
        }

        public double GetRecordVersion()
        {
            return MessageParser.ScaleLinear( ReadBits( 64, 8, false ), 1, 0, 8 );
        }

        public double DensityScale()
        {
            return MessageParser.ScaleExponential( ReadBits( 72, 12, false ), 5000, 200, 12 );
        }

        public double RelativeDensity( int index )
        {
            // Bin i sits at bit 88 + 12i; bin 99 ends at bit 1287, the last bit of the 161-byte
            // SpectrumLength.
            return MessageParser.ScaleExponential( ReadBits( 88 + ( 12*index ),
                         12,
                         false ),
                1,
                200,
                12 );
        }
    }
}
