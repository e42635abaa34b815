/*
 * Decodes a 29-byte current message after the shared timestamp prefix. It holds an 8-byte version
 * text, then fixed-width speed, direction, voltage and heading fields. Signed sensor fields
 * follow, read through ScaleWithSentinel, then a sample count, a flag byte, and drift and offset
 * values. Apply copies only speed and direction onto StandardWaveParameters.
 */
using System;
using Icon.Elements.Waves;
using Pipeline;

namespace TelemetryRecords
{
    internal class CurrentRecord : TimestampedRecord
    {
        public const int CurrentTypeId = 3970;
        public const int CurrentLength = 29;

        public CurrentRecord( byte[] data ) : base( data )
        {
        }

        /// <summary>
        /// Bytes 8 to 15 are read as text.
        /// </summary>
        public string GetRecordVersion()
        {
            return ReadString( 8, 8 );
        }

        public double CurrentSpeed()
        {
            // Bit 128 is byte 16, the first bit after the version text; 12 bits at 0.001 reach
            // 4.095.
            return MessageParser.ScaleLinear(
                ReadBits( 128, 12, false ),
                0.001,
                0,
                12 );
        }

        public double CurrentDirection()
        {
            // The result is in radians: 4095 counts times this step come to 2π, and Apply converts
            // the value to degrees.
            return MessageParser.ScaleLinear(
                ReadBits( 140, 12, false ),
                0.0015343553863686413,
                0,
                12 );
        }

        public double Voltage()
        {
            return MessageParser.ScaleLinear(
                ReadBits( 152, 8, false ),
                0.001,
                0,
                8 );
        }

        public double Heading()
        {
            // Each count is π/180 radians, or one degree, so the 8 bits cover 0 to 255 degrees.
            return MessageParser.ScaleLinear(
                ReadBits( 160, 8, false ),
                0.0017453292519943296,
                0,
                8 );
        }

        public double Temperature()
        {
            // Read as signed, unlike the fields before it, and passed through ScaleWithSentinel
            // rather than ScaleLinear.
            return MessageParser.ScaleWithSentinel(
                ReadBits( 168, 8, true ),
                1,
                0,
                8 );
        }

        public double Salinity()
        {
            return MessageParser.ScaleWithSentinel(
                ReadBits( 176, 8, true ),
                1,
                0,
                8 );
        }

        public double Conductivity()
        {
            return MessageParser.ScaleWithSentinel(
                ReadBits( 184, 8, true ),
                1,
                0,
                8 );
        }

        public double SampleCount()
        {
            // Bits 192 to 207 are bytes 24 and 25.
            return MessageParser.ScaleLinear(
                ReadBits( 192, 16, false ),
                0.01,
                0,
                16 );
        }

        public bool HasAlarm()
        {
            // Byte 26 holds three flags: bit 7 (128) is the alarm, bit 6 (64) the warning and bit
            // 5 (32) the calibrated flag; its other bits are not read.
            return ( Data[ 26 ] & 128 ) != 0;
        }

        public bool HasWarning()
        {
            return ( Data[ 26 ] & 64 ) != 0;
        }

        public bool IsCalibrated()
        {
            return ( Data[ 26 ] & 32 ) != 0;
        }

        public double Drift()
        {
            return MessageParser.ScaleWithSentinel(
                ReadBits( 216, 8, true ),
                0.001,
                0,
                8 );
        }

        public double Offset()
        {
            // Bits 224 to 231 are byte 28, the last of CurrentLength's 29 bytes.
            return MessageParser.ScaleLinear(
                ReadBits( 224, 8, false ),
                0.001,
                0,
                8 );
        }

        public override void Apply( StandardWaveParameters parameters )
        {
            // A NaN leaves the existing value in parameters unchanged; each getter is called
            // twice, so the bits are decoded again.
            if ( !double.IsNaN( CurrentSpeed() ) )
            {
                parameters.Current_Speed_mps = CurrentSpeed();
            }
            if ( !double.IsNaN( CurrentDirection() ) )
            {
                parameters.Current_Dir_degTo = CurrentDirection() * 180 / Math.PI;
            }
        }
    }
}
