/*
 * Reads fields packed from bit 376 to the end of a 67-byte message through IdentityRecord's bit
 * reader. Signed 12-bit fields go through ScaleWithSentinel and unsigned 8-bit fields through
 * ScaleLinear. No getter depends on another, and each one decodes its bits on every call.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class SpectralMomentRecord : IdentityRecord
    {
        public const int SpectralTypeId = 4033;
        public const int SpectralLength = 67;

        public SpectralMomentRecord( byte[] data ) : base( data )
        {
        }

        public double GetRecordVersion()
        {
            // Reads bits 376 to 387; bits 388 to 391 are skipped before ComputeChecksum.
            return MessageParser.ScaleWithSentinel( ReadBits( 376, 12, true ), 0.00125, 0, 12 );
        }

        public double ComputeChecksum()
        {
            return MessageParser.ScaleLinear( ReadBits( 392, 8, false ), 1, 0, 8 );
        }

        public double GetEndTime()
        {
            return MessageParser.ScaleWithSentinel( ReadBits( 400, 12, true ), 0.00125, 0, 12 );
        }

        public double GetDuration()
        {
            return MessageParser.ScaleWithSentinel( ReadBits( 412, 12, true ), 0.00125, 0, 12 );
        }

        public double GetSignificantPeriod()
        {
            // The 8-bit unsigned fields at bits 424 and 432 sit between the runs of signed fields.
            return MessageParser.ScaleLinear( ReadBits( 424, 8, false ), 1, 0, 8 );
        }

        public double GetPeakPeriod()
        {
            return MessageParser.ScaleLinear( ReadBits( 432, 8, false ), 1, 0, 8 );
        }

        public double GetQualityIndex()
        {
            // The signed 12-bit fields run from bit 440 through bit 511 with no gaps.
            return MessageParser.ScaleWithSentinel( ReadBits( 440, 12, true ), 0.0015343553863686413, 0, 12 );
        }

        public double GetConfidence()
        {
            return MessageParser.ScaleWithSentinel( ReadBits( 452, 12, true ), 0.00038358884659216034, 0, 12 );
        }

        public double GetStatusFlags()
        {
            return MessageParser.ScaleWithSentinel( ReadBits( 464, 12, true ), 0.0015343553863686413, 0, 12 );
        }

        public double GetErrorCount()
        {
            return MessageParser.ScaleWithSentinel( ReadBits( 476, 12, true ), 0.00038358884659216034, 0, 12 );
        }

        public double GetRecordingHours()
        {
            return MessageParser.ScaleWithSentinel( ReadBits( 488, 12, true ), 3.125763125763126E-08, 0, 12 );
        }

        public double MomentM8()
        {
            // Ends at bit 511; the three 8-bit fields follow at bits 512, 520 and 528.
            return MessageParser.ScaleWithSentinel( ReadBits( 500, 12, true ), 6.251526251526251E-11, 0, 12 );
        }

        public double MeanFrequency()
        {
            return MessageParser.ScaleLinear( ReadBits( 512, 8, false ), 1, 0, 8 );
        }

        public double Ratio()
        {
            return MessageParser.ScaleLinear( ReadBits( 520, 8, false ), 1, 0, 8 );
        }

        public double ReferenceTemperature()
        {
            // Bits 528 to 535 are byte 66, the last of SpectralLength's 67; the offset argument is
            // 200 here, where the others pass 0.
            return MessageParser.ScaleLinear( ReadBits( 528, 8, false ), 1, 200, 8 );
        }
    }
}
