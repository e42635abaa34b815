/*
 * Decodes a directional message as a version byte followed by per-frequency bins of 24 bits each.
 * Each bin holds a 12-bit mean direction and a 12-bit spread, both in radians.
 */
using Pipeline;

namespace TelemetryRecords
{
    internal class DirectionalRecord : TimestampedRecord
    {
        public const int DirectionalTypeId = 3873;
        public const int DirectionalLength = 309;

        public DirectionalRecord( byte[] data ) : base( data )
        {
        }

        public double GetRecordVersion()
        {
            return MessageParser.ScaleLinear( ReadBits( 64, 8, false ), 1, 0, 8 );
        }

        public DirectionBin Bin( int index )
        {
            // DirectionBin keeps the record and the index and decodes on each call; the index is
            // not range-checked.
            return new DirectionBin( this, index );
        }

        public class DirectionBin
        {
            public DirectionBin( DirectionalRecord record, int index )
            {
                this.record = record;
                this.index = index;
            }

            public double MeanDirection()
            {
                // Bin i starts at bit 72 + 24i; bin 99 ends at bit 2471, the last bit of the
                // 309-byte DirectionalLength.
                return MessageParser.ScaleLinear( record.ReadBits( 72 + ( 24 * index ), 12, false ), 0.0015343553863686413, 0, 12 );
            }

            public double DirectionalSpread()
            {
                return MessageParser.ScaleLinear( record.ReadBits( 72 + ( 24 * index ) + 12, 12, false ),
                    0.00038358884659216034,
                    0,
                    12 );
            }

            private readonly DirectionalRecord record;

            private readonly int index;
        }
    }
}
