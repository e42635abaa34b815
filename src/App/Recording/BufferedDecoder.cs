using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
using Icon.Elements.Common.Data;
using Icon.Elements.Common.Drivers;

namespace App.Recording
{
    public abstract partial class BufferedDecoder<T>
    {
        public IPropagatorBlock<Point<FileEntry>, Point<T>> Propagator { get; private set; }

        private INotifier skipped_log;
        private INotifier parsing_error_log;
        private INotifier frame_log;
        private LinkedList<Point<FileEntry>> pending;

        string pending_text;

        protected abstract TimeSpan GetTimeout();
        protected abstract LineSpan FindFrame(string data);
        protected abstract Task ParseAsync(LinkedList<Point<T>> target, string data, DateTimeOffset now);
        protected abstract bool TryParseTimestamp(DateTimeOffset original, out DateTimeOffset decoded);

        public BufferedDecoder()
        {
            this.pending = new LinkedList<Point<FileEntry>>();
            // pending_text mirrors the bytes held in pending as one char per byte, so both must
            // always be trimmed by the same count.
            this.pending_text = Resources2.StringTable.GetText2();

            // BoundedCapacity 1 makes upstream wait while a point is decoded, keeping pending and
            // pending_text consistent.
            this.Propagator = new TransformManyBlock<Point<FileEntry>, Point<T>>(OnPoint, new ExecutionDataflowBlockOptions
            {
                BoundedCapacity = 1,
            });
        }

        public virtual void Attach(SourceRegistry host, string portId, string groupName)
        {
            // Each Register call gets a predicate on the reported count; skipped bytes and errors
            // are flagged when non-zero, frame bytes when zero.
            skipped_log = host.Register(groupName, portId, Resources2.StringTable.GetText56(), value => value != 0, Resources2.StringTable.GetText3(), Resources2.StringTable.GetText3());
            parsing_error_log = host.Register(groupName, portId, Resources2.StringTable.GetText57(), value => value != 0, Resources2.StringTable.GetText3(), Resources2.StringTable.GetText3());
            frame_log = host.Register(groupName, portId, Resources2.StringTable.GetText58(), value => value == 0, Resources2.StringTable.GetText3(), Resources2.StringTable.GetText3());
        }

        /// <summary>
        /// Drops count chars from pending_text and the same number of bytes from the front of
        /// pending, removing whole entries and trimming a partial one in place.
        /// </summary>
        private void Consume(int count)
        {
            pending_text = pending_text.Substring(count);
            // Relies on pending holding at least count bytes; otherwise First becomes null and
            // this throws.
            while (count != 0 && count >= pending.First.Value.Value.Content.Length)
            {
                count -= pending.First.Value.Value.Content.Length;
                pending.RemoveFirst();
            }
            if (count != 0)
            {
                byte[] rest = new byte[pending.First.Value.Value.Content.Length - count];
                Buffer.BlockCopy(pending.First.Value.Value.Content, count, rest, 0, rest.Length);
                pending.First.Value.Value.Content = rest;
            }
        }

        /// <summary>
        /// Extracts every complete frame currently buffered; a partial frame is left for the next
        /// point.
        /// </summary>
        private async Task Drain(LinkedList<Point<T>> target)
        {
            LineSpan result;
            while ((result = FindFrame(pending_text)) != null)
            {
                // Bytes before the frame start are reported and thrown away first, so that
                // pending.First then holds the frame's own entry.
                skipped_log?.Notify(result.Start);
                Consume(result.Start);

                // The arrival time of the entry holding the frame's first byte becomes the frame
                // time.
                DateTimeOffset now = pending.First.Value.Timestamp;
                // The frame text is copied before Consume removes it from pending_text.
                string input = pending_text.Substring(0, result.Length);

                frame_log?.Notify(result.Length);
                Consume(result.Length);

                try
                {
                    await ParseAsync(target, input, now);
                }
                catch (Exception)
                {
                    // The bad frame is already consumed, so the frames after it still decode.
                    parsing_error_log?.Notify(1);
                }
            }
        }

        /// <summary>
        /// Drops buffered bytes older than GetTimeout (counted as timeout bytes), appends a copy of
        /// the new bytes and decodes what is complete; Drain counts a frame that fails to decode on
        /// the same counter. Every point's time is offered as a marker.
        /// </summary>
        private async Task<IEnumerable<Point<T>>> OnPoint(Point<FileEntry> point)
        {
            var target = new LinkedList<Point<T>>();
            while (pending.First != null && point.Timestamp - pending.First.Value.Timestamp > GetTimeout())
            {
                parsing_error_log?.Notify(pending.First.Value.Value.Content.Length);
                pending_text = pending_text.Substring(pending.First.Value.Value.Content.Length);
                pending.RemoveFirst();
            }
            if (point.Type == Switch.Off && point.Value.Content.Length != 0)
            {
                pending.AddLast(new Point<FileEntry>(point.Timestamp, point.Value.Copy()));
                pending_text += ToText(point.Value.Content);
                await Drain(target);
            }
            if (TryParseTimestamp(point.Timestamp, out var decoded))
                AddPoint(target, decoded);
            return target;
        }

        protected void AddPoint(LinkedList<Point<T>> target, DateTimeOffset timestamp)
        {
            target.AddLast(new Point<T>(timestamp));
        }

        /// <summary>
        /// One byte per char, keeping only the low 8 bits; ToText is the inverse for values 0 to
        /// 255.
        /// </summary>
        public static byte[] ToBytes(string data)
        {
            return Array.ConvertAll(data.ToCharArray(), c => (byte)c);
        }

        public static string ToText(byte[] data)
        {
            return new string(Array.ConvertAll(data, b => (char)b));
        }
    }
}
