/*
 * Models an NMEA-style sentence with talker, type and fields, and both finds and builds its text.
 * TryFindSentence locates the next regex match whose checksum, if present, agrees with
 * ComputeChecksum. Parse splits a match into its parts, and ToString rebuilds the text with a
 * freshly computed checksum.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace App.Recording
{
    public class NmeaSentence
    {
        public NmeaSentence(string talkerId, string sentenceType, string[] fields)
        {
            TalkerId = talkerId;
            SentenceType = sentenceType;
            Fields = fields;
        }

        public string TalkerId { get; set; }

        public string SentenceType { get; set; }

        public string[] Fields { get; set; }

        /// <summary>
        /// XORs the low byte of every char after the first, up to '*' or the end of the string. For
        /// "$AB*" that gives 0x41 ^ 0x42 = 0x03, which is then formatted with the string-table
        /// format.
        /// </summary>
        public static string ComputeChecksum(string sentence)
        {
            int end = sentence.IndexOf('*');
            if (end == -1)
                end = sentence.Length;
            int checksum = 0;
            for (int i = 1; i < end; i++)
                checksum ^= 0xff & sentence[i];
            return checksum.ToString(Resources2.StringTable.GetText62());
        }

        public override string ToString()
        {
            string body = string.Concat(Resources2.StringTable.GetText63(), TalkerId, SentenceType, string.Concat(Fields.Select(field => Resources2.StringTable.GetText88() + field)));
            string checksum = ComputeChecksum(body);
            return body + Resources2.StringTable.GetText64() + checksum;
        }

        /// <summary>
        /// When the checksum group is present but wrong, the search restarts one char later and
        /// counts one discard per attempt, not per byte. A valid match returns its own start, so
        /// bytes before it become the span's Start.
        /// </summary>
        public static LineSpan TryFindSentence(string data, out int discarded)
        {
            discarded = 0;
            int index = 0;
            while (index != data.Length)
            {
                Match m = sentenceRegex.Match(data, index);
                if (!m.Success)
                    return null;
                if (m.Groups[5].Value != Resources2.StringTable.GetText2() && !m.Groups[6].Value.Equals(ComputeChecksum(m.Value), StringComparison.InvariantCultureIgnoreCase))
                {
                    index++;
                    discarded++;
                }
                else
                    return new LineSpan(m.Index, m.Length);
            }
            return null;
        }

        /// <summary>
        /// Match success is not checked, and the fields are every capture of the repeated group 4.
        /// </summary>
        public static NmeaSentence Parse(string data)
        {
            Match m = sentenceRegex.Match(data);
            string talkerId = m.Groups[1].Value;
            string sentenceType = m.Groups[2].Value;
            string[] fields = m.Groups[4].Captures.Cast<Capture>().Select(capture => capture.Value).ToArray();
            return new NmeaSentence(talkerId, sentenceType, fields);
        }

        private static readonly Regex sentenceRegex = new Regex(Resources2.StringTable.GetText65(), RegexOptions.Compiled);
    }
}
