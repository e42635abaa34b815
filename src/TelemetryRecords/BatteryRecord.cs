/*
 * Decodes a battery message's operational life and copies it, in weeks, onto
 * StandardWaveParameters.
 */
using System;
using Icon.Elements.Waves;
using Pipeline;

namespace TelemetryRecords
{
    internal class BatteryRecord : TimestampedRecord
    {
        public const int BatteryTypeId = 4035;
        public const int BatteryLength = 9;

        public BatteryRecord( byte[] data ) : base( data )
        {
        }

        public TimeSpan GetOperationalLife()
        {
            // Reads one byte at bit 64 (byte 8) and scales it by 604800, the number of seconds in
            // a week.
            double num = MessageParser.ScaleLinear( ReadBits( 64, 8, false ), 604800, 0, 8 );
            if ( !double.IsNaN( num ) )
            {
                return TimeSpan.FromSeconds( num );
            }
            // TimeSpan.MinValue marks a NaN result, and Apply skips it.
            return TimeSpan.MinValue;
        }

        public override void Apply( StandardWaveParameters parameters )
        {
            if ( GetOperationalLife() != TimeSpan.MinValue )
            {
                parameters.Battery_OperationalLife_weeks = GetOperationalLife().TotalDays / 7;
            }
        }
    }
}
