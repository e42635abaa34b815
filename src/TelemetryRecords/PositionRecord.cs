/*
 * Decodes a 14-byte position message: a signed 24-bit latitude at byte 8 and a longitude at byte
 * 11, both in radians. Apply copies them in degrees onto StandardWaveParameters.
 */
using System;
using Icon.Elements.Waves;
using Pipeline;

namespace TelemetryRecords
{
    internal class PositionRecord : TimestampedRecord
    {
        public const int PositionTypeId = 3968;
        public const int PositionLength = 14;

        public PositionRecord( byte[] data ) : base( data )
        {
        }

        public double GetLatitude()
        {
            // 2^23 times this step is about 1.5708, or π/2; longitude's step is twice as large, so
            // its range reaches about π.
            return MessageParser.ScaleWithSentinel(
                ReadInt24( 8 ),
                1.8725352530737628E-07,
                0,
                24 );
        }

        public double GetLongitude()
        {
            return MessageParser.ScaleWithSentinel(
                ReadInt24( 11 ),
                3.7450705061475256E-07,
                0,
                24 );
        }

        public override void Apply( StandardWaveParameters parameters )
        {
            // A NaN leaves that coordinate unchanged.
            if ( !double.IsNaN( GetLatitude() ) )
            {
                parameters.SensorLatitude_degN = GetLatitude() * 180 / Math.PI;
            }
            if ( !double.IsNaN( GetLongitude() ) )
            {
                parameters.SensorLongitude_degE = GetLongitude() * 180 / Math.PI;
            }
        }
    }
}
