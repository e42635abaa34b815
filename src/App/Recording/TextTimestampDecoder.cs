/*
 * Decodes frames that end in a 27-char text timestamp. FindFrame takes the buffer up to the end of
 * the first regex match. ParseAsync returns everything before the timestamp as payload bytes,
 * stamped with the parsed time. No checksum is checked, and TryParseTimestamp always declines, so
 * no marker points are emitted.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Icon.Elements.Common;
using Icon.Elements.Common.Data;
using Icon.Elements.Common.Drivers;

namespace App.Recording
{
    public class TextTimestampDecoder : BufferedDecoder<FileEntry>
    {
        const int TIMESTAMP_LENGTH = 27;
        /// <summary>
        /// This is a separate type from the IP-buffer configuration, though both supply only
        /// Timeout_Seconds.
        /// </summary>
        private readonly TS18BinaryDriverConfiguration configuration;

        const string LOG_ORIGIN = "Icon Elements TS18 Timestamp Decoder";

        public TextTimestampDecoder(TS18BinaryDriverConfiguration configuration) : base()
        {
            this.configuration = configuration;
        }

        public void Attach(SourceRegistry host, string portId)
        {
            Attach(host, portId, Resources2.StringTable.GetText66());
        }

        protected override async Task ParseAsync(LinkedList<Point<FileEntry>> target, string data, DateTimeOffset now)
        {
            var bytes = BufferedDecoder<FileEntry>.ToBytes(data.Substring(0, data.Length - TIMESTAMP_LENGTH));
            var timestampMatch = regex_ts18.Match(data.Substring(data.Length - TIMESTAMP_LENGTH));
            // ParseExact uses the string-table format with invariant culture and throws when the
            // text does not fit, which Drain counts as a parsing error.
            DateTimeOffset timestamp = DateTimeOffset.ParseExact(timestampMatch.Groups[1].Value, Resources2.StringTable.GetText89(), System.Globalization.CultureInfo.InvariantCulture);
            target.AddLast(new Point<FileEntry>(timestamp, new FileEntry { Content = bytes, Name = null }));
        }

        protected override bool TryParseTimestamp(DateTimeOffset original, out DateTimeOffset decoded)
        {
            decoded = DateTimeOffset.MinValue;
            return false;
        }

        protected override LineSpan FindFrame(string data)
        {
            System.Text.RegularExpressions.Match m = regex_ts18.Match(data);
            if (!m.Success)
                return null;
            // The span starts at 0, so bytes before the match stay inside the frame and are
            // reported as zero skipped.
            return new LineSpan(0, m.Index + m.Length);
        }

        private static readonly Regex regex_ts18 = new Regex(Resources2.StringTable.GetText67(), RegexOptions.Compiled | RegexOptions.Singleline);
        protected override TimeSpan GetTimeout()
        {
            return TimeSpan.FromSeconds(configuration.Timeout_Seconds);
        }
    }
}
