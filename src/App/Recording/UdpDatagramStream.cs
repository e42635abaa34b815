/*
 * Presents a UdpClient as a read-only stream. A Read first returns bytes left from earlier
 * datagrams; if there are none, it blocks for the next non-empty datagram and copies as much as
 * fits. Leftover bytes stay queued as array segments, so a datagram larger than the caller's
 * buffer is handed out across several reads without being copied again. Datagram boundaries and
 * sender addresses are not kept.
 */
namespace App.Recording {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public class UdpDatagramStream : Stream {
        public UdpDatagramStream(UdpClient client) {
            this.client = client;
        }

        /// <summary>
        /// Copies segments front to back until count is met or the queue is empty, putting back the
        /// unread tail of a partly used segment. A 120-byte datagram read with a count of 50
        /// returns 50; the next two reads return 50 and 20.
        /// </summary>
        private int Dequeue(byte[] buffer, int offset, int count) {
            var requested = count;
            while (this.pending.First != null && count != 0) {
                var segment = this.pending.First.Value;
                this.pending.RemoveFirst();
                var length = Math.Min(count, segment.Count);
                Buffer.BlockCopy(segment.Array, segment.Offset, buffer, offset, length);
                count -= length;
                offset += length;
                if (length < segment.Count) {
                    this.pending.AddFirst(new ArraySegment<byte>(segment.Array, segment.Offset + length, segment.Count - length));
                }
            }

            return requested - count;
        }

        public override int Read(byte[] buffer, int offset, int count) {
            if (this.pending.First != null) {
                return this.Dequeue(buffer, offset, count);
            }

            // Receive fills this with the sender's address, which is then discarded.
            var remoteEP = new IPEndPoint(IPAddress.Any, 0);
            // Blocks until a datagram arrives or the receive timeout throws. An empty datagram is
            // skipped, since a zero-byte read ends the reader.
            byte[] datagram;
            while ((datagram = this.client.Receive(ref remoteEP)).Length == 0) {
            }

            this.pending.AddLast(new ArraySegment<byte>(datagram));
            return this.Dequeue(buffer, offset, count);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();

        public override long Position {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush() {
        }

        public override long Seek(long offset, SeekOrigin origin) {
            throw new NotSupportedException();
        }

        public override void SetLength(long value) {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }

        private UdpClient client;
        private LinkedList<ArraySegment<byte>> pending = new();
    }
}
