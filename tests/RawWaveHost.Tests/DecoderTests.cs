using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings;
using Xunit;

namespace RawWaveHost.Tests
{
    public class DecoderTests
    {
        /// <summary>
        /// A fixed arrival time. Tests that expect a frame's own timestamp show that the decoder
        /// did not use this one.
        /// </summary>
        private static readonly DateTimeOffset Arrival = new DateTimeOffset(2025, 6, 1, 12, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Each char becomes one byte, so only chars up to 0xFF survive unchanged.
        /// </summary>
        private static Point<FileEntry> Chunk(string text, double seconds = 0) =>
            new Point<FileEntry>(Arrival.AddSeconds(seconds), new FileEntry { Name = "in", Content = text.Select(c => (byte)c).ToArray() });

        /// <summary>
        /// Runs the chunks through the encoding's decoder; returns its data points and the counter
        /// lines that the registry flags (non-zero skipped/timeout bytes).
        /// </summary>
        private static (List<Point<FileEntry>> points, string flagged) Decode(ConfInputEncoding encoding, params Point<FileEntry>[] chunks)
        {
            var registry = new SourceRegistry();
            var decoder = encoding.GetDecoder(registry, "in");
            var points = new List<Point<FileEntry>>();
            // Only Switch.Off points are kept as decoded data, and all other points are dropped.
            var sink = new ActionBlock<Point<FileEntry>>(p => { if (p.Type == Switch.Off) points.Add(p); });
            decoder.LinkTo(sink, new DataflowLinkOptions { PropagateCompletion = true });
            // Waiting on each send keeps the chunks in order.
            foreach (var chunk in chunks) decoder.SendAsync(chunk).Wait();
            // PropagateCompletion lets the sink finish once the decoder has flushed. Without it,
            // this wait would never return.
            decoder.Complete();
            sink.Completion.Wait();
            var flagged = new StringWriter();
            // Only the first writer, which receives the flagged counter lines, is returned.
            registry.Flush(flagged, new StringWriter());
            return (points, flagged.ToString());
        }

        private static string Text(Point<FileEntry> point) => new string(point.Value.Content.Select(b => (char)b).ToArray());

        /// <summary>TS09 trailer: TS, 0x09, Unix seconds big-endian, a flag byte, 4 chars, CRC-16 (0xA001) of the 12 chars.</summary>
        private static string Ts09(string payload, uint seconds, bool goodChecksum = true)
        {
            // BitConverter follows the host byte order, and the reverse gives big-endian on a
            // little-endian host.
            var time = BitConverter.GetBytes(seconds);
            Array.Reverse(time);
            // Separate literals stop \x from swallowing the hex digits that follow: "\x01abcd"
            // would read \x01ab as one char. The head is 3 + 4 + 1 + 4 = 12 chars.
            var head = "TS\x09" + new string(time.Select(b => (char)b).ToArray()) + "\x01" + "abcd";
            var crc = 0xFFFF;
            foreach (var c in head)
            {
                crc ^= c & 0xFF;
                for (var i = 0; i < 8; i++) crc = (crc & 1) == 1 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            // Flipping one bit spoils the checksum but keeps the frame length.
            if (!goodChecksum) crc ^= 1;
            // The checksum is appended high byte first.
            return payload + head + (char)(crc >> 8) + (char)(crc & 0xFF);
        }

        [Fact]
        public void CsvHexDecodesLineSplitOverChunksWithItsOwnTime()
        {
            // The date is day first, so 01/02 is 1 February. Hex 41 6a gives Aj even though the
            // line ends in the second chunk.
            var (points, _) = Decode(new ConfCsvHex(), Chunk("\r\n01/02/2024 03:04:05.678,41"), Chunk("6a\r\n"));

            var point = Assert.Single(points);
            Assert.Equal(new DateTimeOffset(2024, 2, 1, 3, 4, 5, 678, TimeSpan.Zero), point.Timestamp);
            Assert.Equal("Aj", Text(point));
        }

        [Fact]
        public void CsvHexCountsLineWithoutDataAndDropsLineWithBadTimestamp()
        {
            // The first line has no data field and is counted once. Month 13 drops the second
            // line, and 43 decodes to C.
            var (points, flagged) = Decode(new ConfCsvHex(), Chunk("01/02/2024 03:04:05.678\r\n13/45/2024 03:04:05.678,41\r\n"), Chunk("01/02/2024 03:04:05.678,43\r\n"));

            Assert.Equal(new[] { "C" }, points.Select(Text));
            Assert.Contains(" = 1" + Environment.NewLine, flagged);
        }

        [Fact]
        public void IpBufferTimestampDecodesFrameWithItsOwnTime()
        {
            var (points, _) = Decode(new ConfIpBufferTimestamp { Timeout_Seconds = 5 }, Chunk(Ts09("PAYLOAD", 1700000000)));

            var point = Assert.Single(points);
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1700000000), point.Timestamp);
            Assert.Equal("PAYLOAD", Text(point));
        }

        [Fact]
        public void Ts09RefusesBadChecksumAndCountsItsBytesOnTimeout()
        {
            var bad = Ts09("BAD", 1700000001, goodChecksum: false);
            // The second chunk arrives 10 s later, past the 5 s timeout, so the bad frame's 3 + 12
            // + 2 = 17 bytes are counted.
            var (points, flagged) = Decode(new ConfTS09 { Timeout_Seconds = 5 }, Chunk(bad), Chunk(Ts09("NEXT", 1700000002), 10));

            Assert.Equal(new[] { "NEXT" }, points.Select(Text));
            Assert.EndsWith(" = " + bad.Length, flagged.Trim());
        }

        [Fact]
        public void Ts18DecodesFrameWithItsOwnTime()
        {
            // The literal is split for the same reason as in Ts09, and the +0100 offset is kept in
            // the timestamp.
            var (points, _) = Decode(new ConfTS18 { Timeout_Seconds = 5 }, Chunk("HELLOTS\x18" + "2024-01-02T03:04:05+0100"));

            var point = Assert.Single(points);
            Assert.Equal(new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.FromHours(1)), point.Timestamp);
            Assert.Equal("HELLO", Text(point));
        }

        [Fact]
        public void Ts18RefusesBadTimestampAndCountsItWithoutHoldingUpTheNextFrame()
        {
            // Month 13 refuses the first frame, which is counted once. The OK frame in the same
            // chunk still decodes.
            var (points, flagged) = Decode(new ConfTS18 { Timeout_Seconds = 5 }, Chunk("BADTS\x18" + "2024-13-02T03:04:05+0100" + "OKTS\x18" + "2024-01-02T03:04:06+0000"));

            Assert.Equal(new[] { "OK" }, points.Select(Text));
            Assert.EndsWith(" = 1", flagged.Trim());
        }
    }
}
