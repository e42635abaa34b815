/*
 * Decodes text lines of the form timestamp, comma, hex data into byte entries. FindLine marks the
 * next non-empty line. ParseAsync splits it at the first comma, parses the timestamp with a fixed
 * format as UTC, and adds an entry with the decoded bytes and no name when the data matches the
 * hex pattern. Lines failing either check are dropped. TryParseTimestamp never reports a
 * timestamp.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Icon.Elements.Common;

namespace App.Recording
{
    public class CsvHexDecoder : BufferedDecoder< FileEntry >
    {
        private static readonly Regex HexDataRegex = new Regex( Resources2.StringTable.GetText53(), RegexOptions.Compiled | RegexOptions.Singleline );

        public void Attach( SourceRegistry registry, string source ) => this.Attach( registry, source, Resources2.StringTable.GetText51() );

        protected override async Task ParseAsync( LinkedList< Point< FileEntry > > output, string line, DateTimeOffset now )
        {
            // Splitting only at the first comma keeps any later commas inside the data part.
            var timeAndData = line.Split( new[]{ ',' }, 2 );

            // AssumeUniversal treats a timestamp without an offset as UTC.
            if( DateTimeOffset.TryParseExact( timeAndData[ 0 ], Resources2.StringTable.GetText84(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var timestamp ) && HexDataRegex.IsMatch( timeAndData[ 1 ] ) )
                output.AddLast( new Point< FileEntry >( timestamp, new FileEntry { Content = HexToBytes( timeAndData[ 1 ] ), Name = null } ) );
        }

        protected override bool TryParseTimestamp( DateTimeOffset nowUtc, out DateTimeOffset updateCondition )
        {
            updateCondition = DateTimeOffset.MinValue;
            return false;
        }

        protected override LineSpan FindFrame( string lines ) => FindLine( lines );

        /// <summary>
        /// Returns the start and length of the first non-empty line that is followed by CR or LF,
        /// or null when no line end follows. For "\r\nAB\n", indexes 0 and 1 are skipped as empty
        /// lines, giving start 2 and length 2.
        /// </summary>
        public static LineSpan FindLine( string lines )
        {
            var start = -1;
            int carrigeReturnOrLineFeedIndex;
            do
            {
                start++;
                carrigeReturnOrLineFeedIndex = lines.IndexOfAny( new[] { '\r', '\n' }, start ); // Both CR and LF.
            }
            while( carrigeReturnOrLineFeedIndex != -1 && carrigeReturnOrLineFeedIndex == start ); // Scan through any number of empty lines. -1 means not found.

            if( carrigeReturnOrLineFeedIndex == -1 ) return null; // No line end found.
            return new LineSpan( start, carrigeReturnOrLineFeedIndex - start ); // Non-empty line
        }

        protected override TimeSpan GetTimeout() => TimeSpan.FromSeconds( 10d );

        private static byte[] HexToBytes( string hex )
        {
            // Data with an odd number of characters cannot form whole bytes and throws.
            if( hex.Length % 2 == 1 ) throw new Exception( Resources2.StringTable.GetText52() );
            var bytes = new byte[ hex.Length >> 1 ];
            for( var i = 0; i < hex.Length >> 1; i++ )
                bytes[ i ] = (byte)( ( HexDigitValue( hex[ i << 1 ] ) << 4 ) + HexDigitValue( hex[ ( i << 1 ) + 1 ] ) );
            return bytes;
        }

        /// <summary>
        /// Digits map by subtracting 48, uppercase letters by 55 and lowercase letters by 87, so A
        /// and a give 10; other characters give wrong values.
        /// </summary>
        public static int HexDigitValue( char digit ) => digit - ( digit < ':' ? 48 : digit < 'a' ? 55 : 87 );
    }
}
