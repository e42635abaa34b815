/*
 * Decodes a 25-byte summary message as eleven 12-bit fields packed from bit 64; Assemble copies
 * Hmax, Tz and H4rms.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class SummaryRecord : TimestampedRecord
    {
        public const int SummaryTypeId = 3878;
        public const int SummaryLength = 25;

        public SummaryRecord( byte[] data ) : base( data )
        {
        }

        /// <summary>
        /// Starts at byte 8, directly after the timestamp prefix, without the version byte that the
        /// parametric, spectrum and directional messages have.
        /// </summary>
        public double Hmax()
        {
            // 12 bits at a 0.01 step give up to 40.95.
            return MessageParser.ScaleLinear( ReadBits( 64, 12, false ), 0.01, 0, 12 );
        }

        public double ComputeChecksum()
        {
            return MessageParser.ScaleLinear( ReadBits( 76, 12, false ), 0.01, 0, 12 );
        }

        public double MinHeight()
        {
            return MessageParser.ScaleLinear( ReadBits( 88, 12, false ), 0.01, 0, 12 );
        }

        public double MedianHeight()
        {
            return MessageParser.ScaleLinear( ReadBits( 100, 12, false ), 0.01, 0, 12 );
        }

        public double RmsHeight()
        {
            return MessageParser.ScaleLinear( ReadBits( 112, 12, false ), 0.01, 0, 12 );
        }

        public double Tz()
        {
            return MessageParser.ScaleLinear( ReadBits( 124, 12, false ), 0.01, 0, 12 );
        }

        public double H4rms()
        {
            return MessageParser.ScaleLinear( ReadBits( 136, 12, false ), 0.01, 0, 12 );
        }

        public double Crest()
        {
            // Uses a step of 1, unlike the 0.01 step of the height fields.
            return MessageParser.ScaleLinear( ReadBits( 148, 12, false ), 1, 0, 12 );
        }

        public double Skew()
        {
            return MessageParser.ScaleLinear( ReadBits( 160, 12, false ), 1, 0, 12 );
        }

        public double Kurtosis()
        {
            return MessageParser.ScaleLinear( ReadBits( 172, 12, false ), 0.0002442598925256473, 0, 12 );
        }

        public double Steepness()
        {
            // Ends at bit 195, inside byte 24; bits 196 to 199 of that last byte are not read.
            return MessageParser.ScaleLinear( ReadBits( 184, 12, false ), 0.024425989252564728, 0, 12 );
        }
    }
}
