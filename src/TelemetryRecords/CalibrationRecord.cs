/*
 * Reads calibration fields from fixed positions in a 63-byte message. These are a raw version
 * byte, a 4-byte text checksum, and then unsigned fields packed from bit 416 and scaled by
 * ScaleLinear.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class CalibrationRecord : IdentityRecord
    {
        public const int CalibrationTypeId = 4032;
        public const int CalibrationLength = 63;

        public CalibrationRecord( byte[] data ) : base( data )
        {
        }

        public byte GetRecordVersion()
        {
            // Returned raw, unlike every other getter here, which scales its value.
            return Data[ 47 ];
        }

        public string ComputeChecksum()
        {
            // Bytes 48 to 51 are read as text, ending just before bit 416 (byte 52), where
            // GetEndTime starts.
            return ReadString( 48, 4 );
        }

        public double GetEndTime()
        {
            // At a 0.25 step, 8 bits reach at most 255 × 0.25 = 63.75.
            return MessageParser.ScaleLinear( ReadBits( 416, 8, false ), 0.25, 0, 8 );
        }

        public double GetDuration()
        {
            return MessageParser.ScaleLinear( ReadBits( 424, 8, false ), 0.25, 0, 8 );
        }

        public double GetSignificantPeriod()
        {
            return MessageParser.ScaleLinear( ReadBits( 432, 8, false ), 0.25, 0, 8 );
        }

        public double GetPeakPeriod()
        {
            return MessageParser.ScaleLinear( ReadBits( 440, 8, false ), 0.25, 0, 8 );
        }

        public double GetQualityIndex()
        {
            return MessageParser.ScaleLinear( ReadBits( 432, 8, false ), 0.05, 0, 8 );
        }

        public double GetConfidence()
        {
            return MessageParser.ScaleLinear( ReadBits( 440, 8, false ), 0.05, 0, 8 );
        }

        public double GetStatusFlags()
        {
            return MessageParser.ScaleLinear( ReadBits( 464, 8, false ), 1, 0, 8 );
        }

        public double GetErrorCount()
        {
            // The two 16-bit fields fill bits 472 to 503, which are bytes 59 to 62 and end at the
            // last byte of CalibrationLength.
            return MessageParser.ScaleLinear( ReadBits( 472, 16, false ), 1, 0, 16 );
        }

        public double GetRecordingHours()
        {
            return MessageParser.ScaleLinear( ReadBits( 488, 16, false ), 1, 0, 16 );
        }
    }
}
