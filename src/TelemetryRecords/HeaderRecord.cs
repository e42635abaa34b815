/*
 * Widens the record type to 16 bits: the base type shifted left 8, OR'd with byte 1.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class HeaderRecord : MessageParser
    {
        public const int HeaderLength = 2;

        public HeaderRecord( byte[] data ) : base( data )
        {
        }

        public override int GetRecordType()
        {
            return base.GetRecordType() << 8 | Data[ 1 ];
        }
    }
}
