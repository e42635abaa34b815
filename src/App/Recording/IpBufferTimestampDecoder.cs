/*
 * Decodes frames that end in a checksummed binary timestamp. FindFrame looks in the buffered text
 * for a regex match whose checksum group agrees with ChecksumString. ParseAsync then splits the
 * frame into payload bytes and a Unix-seconds time, which stamps the output point. The base class
 * buffers input, drops expired bytes using GetTimeout and calls these hooks in turn.
 * TryParseTimestamp always declines, so only decoded frames are emitted and no marker points.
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
    public class IpBufferTimestampDecoder : BufferedDecoder<FileEntry>
    {
        /// <summary>
        /// The timestamp section is the last 14 chars of a frame, so a 50-char frame yields 36
        /// payload bytes.
        /// </summary>
        const int TIMESTAMP_LENGTH = 14;

        private readonly IpBufferTimestampBinaryDriverConfiguration configuration;

        const string LOG_ORIGIN = "Icon Elements TS09 Timestamp Decoder";

        public IpBufferTimestampDecoder(IpBufferTimestampBinaryDriverConfiguration configuration) : base()
        {
            this.configuration = configuration;
        }

        public void Attach(SourceRegistry host, string portId)
        {
            Attach(host, portId, Resources2.StringTable.GetText54());
        }

        protected override async Task ParseAsync(LinkedList<Point<FileEntry>> target, string data, DateTimeOffset now)
        {
            var bytes = BufferedDecoder<FileEntry>.ToBytes(data.Substring(0, data.Length - TIMESTAMP_LENGTH));
            var timestampMatch = regex_ts09.Match(data.Substring(data.Length - TIMESTAMP_LENGTH));
            var timestampBytes = BufferedDecoder<FileEntry>.ToBytes(timestampMatch.Groups[2].Value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(timestampBytes);
            // Reversing on little-endian hosts makes ToUInt32 read the bytes big-endian, so a
            // four-char capture 00 00 01 00 gives 256 seconds after the Unix epoch. The point
            // carries this device time, not the arrival time now.
            var timestamp = DateTimeOffset.FromUnixTimeSeconds(BitConverter.ToUInt32(timestampBytes, 0));
            target.AddLast(new Point<FileEntry>(timestamp, new FileEntry { Content = bytes, Name = null }));
        }

        protected override bool TryParseTimestamp(DateTimeOffset original, out DateTimeOffset decoded)
        {
            decoded = DateTimeOffset.MinValue;
            return false;
        }

        /// <summary>
        /// Computes a reflected CRC-16 (polynomial 0xA001, start value 0xFFFF) over the low byte of
        /// the first 12 chars. The result is returned after the string-table prefix, high byte then
        /// low byte; an input shorter than 12 chars throws.
        /// </summary>
        private static string ChecksumString(string value)
        {
            int check = 0xffff;
            for (int i = 0; i < 12; i++)
            {
                check = check ^ (0xff & value[i]);
                for (int j = 0; j < 8; j++)
                {
                    var check_lsb = (check & 0x0001);
                    check = check >> 1;
                    if (check_lsb == 1)
                        check = check ^ 0xA001;
                }
            }
            return string.Concat(new string[] {
                Resources2.StringTable.GetText2(),
                ((char)((0xFF00 & check) >> 8)).ToString(),
                ((char)(0x00FF & check)).ToString()
            });
        }

        /// <summary>
        /// A match whose checksum fails is stepped over, and the search resumes after it. The first
        /// valid match returns a span from 0, so any leading bytes travel inside the frame and
        /// become payload. Null leaves the buffer as it is until more data arrives.
        /// </summary>
        protected override LineSpan FindFrame(string data)
        {
            int index = 0;
            while (index != data.Length)
            {
                System.Text.RegularExpressions.Match m = regex_ts09.Match(data, index);
                if (!m.Success)
                    break;
                if (!m.Groups[3].Value.Equals(ChecksumString(m.Groups[1].Value)))
                    index = m.Index + m.Length;
                else
                    return new LineSpan(0, m.Index + m.Length);
            }
            return null;
        }

        private static readonly Regex regex_ts09 = new Regex(Resources2.StringTable.GetText55(), RegexOptions.Compiled | RegexOptions.Singleline);
        protected override TimeSpan GetTimeout()
        {
            return TimeSpan.FromSeconds(configuration.Timeout_Seconds);
        }
    }
}
