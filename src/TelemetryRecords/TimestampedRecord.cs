/*
 * Adds the shared prefix after the two type bytes: Unix seconds as a 32-bit value at byte 2 and a
 * 16-bit value at byte 6.
 */
using System;

namespace TelemetryRecords
{
    internal class TimestampedRecord : HeaderRecord
    {
        public TimestampedRecord( byte[] data )
            : base( data )
        {
        }

        public DateTimeOffset GetTimestamp()
        {
            return DateTimeOffset.FromUnixTimeSeconds( ReadUInt32( 2 ) );
        }

        public ushort ComputeChecksum()
        {
            return ReadUInt16( 6 );
        }
    }
}
