/*
 * A delimited trace listener that writes to a file and rolls it once it passes a size limit.
 * Writes go through a RollingFileStream, which opens the file lazily for append. After any write
 * that leaves the file over the limit, the stream closes it, deletes the previous backup and
 * renames the file to the backup path, so the next write starts a new file. The limit is a custom
 * listener attribute, read on every write, with a default of 5,000,000 bytes.
 */
namespace App.Recording {
    using System;
    using System.Diagnostics;
    using System.IO;

    public class RollingFileTraceListener : DelimitedListTraceListener {
        public RollingFileTraceListener(string path) : base(new RollingFileStream(path)) {
            // The base class wraps the stream in a StreamWriter. Reaching through it gives the
            // stream a back-reference, so it can read the size attribute from this listener's
            // Attributes.
            if (Writer is StreamWriter writer) {
                this.stream = writer.BaseStream as RollingFileStream;
                this.stream.Owner = this;
            }
        }

        protected override string[] GetSupportedAttributes() {
            var list = base.GetSupportedAttributes();
            if (list == null) {
                list = new string[0];
            }

            // The size attribute name is placed first, ahead of any names the base supports, so
            // configuration may set it on this listener.
            var array = new string[list.Length + 1];
            array[0] = Resources2.StringTable.GetText49();
            Array.Copy(list, 0, array, 1, list.Length);
            return array;
        }

        private class RollingFileStream : Stream {
            public RollingFileStream(string path) {
                this.path = path;
                this.backupPath = path + Resources2.StringTable.GetText81();
            }

            public RollingFileTraceListener Owner { get; set; }

            public int GetMaxFileSize() {
                // A missing owner or a value that doesn't parse as an int falls back to the
                // default.
                if (this.Owner == null || !int.TryParse(this.Owner.Attributes[Resources2.StringTable.GetText49()], out var size)) {
                    size = 5000000;
                }

                return size;
            }

            protected override void Dispose(bool disposing) {
                if (disposing) {
                    lock (this.syncRoot) {
                        if (this.file != null) {
                            this.file.Dispose();
                            this.file = null;
                        }
                    }
                }

                base.Dispose(disposing);
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();

            public override long Position {
                get => throw new NotSupportedException();
                set => throw new NotSupportedException();
            }

            public override void Flush() {
                lock (this.syncRoot) {
                    if (this.file != null) {
                        this.file.Flush();
                    }
                }
            }

            public override long Seek(long offset, SeekOrigin origin) {
                throw new NotSupportedException();
            }

            public override void SetLength(long value) {
                throw new NotSupportedException();
            }

            public override int Read(byte[] buffer, int offset, int count) {
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count) {
                lock (this.syncRoot) {
                    if (this.file == null) {
                        // File.OpenWrite doesn't truncate, so the seek to the end appends to
                        // whatever an earlier run left.
                        this.file = File.OpenWrite(this.path);
                        this.file.Seek(0, SeekOrigin.End);
                    }

                    this.file.Write(buffer, offset, count);
                    // The check comes after the write, so a file can pass the limit by one write.
                    // With the default limit, a write taking the position from 4,999,990 to
                    // 5,000,040 is kept whole, and then the file rolls.
                    if (this.file.Position > this.GetMaxFileSize()) {
                        this.file.Close();
                        this.file = null;
                        // File.Delete does nothing when the backup is absent, so the first roll
                        // needs no special case.
                        File.Delete(this.backupPath);
                        File.Move(this.path, this.backupPath);
                    }
                }
            }

            private object syncRoot = new object();
            private string path;
            private string backupPath;
            private FileStream file;
        }

        private RollingFileStream stream;
    }
}
