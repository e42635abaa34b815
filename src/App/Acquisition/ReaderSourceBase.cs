/*
 * Derived sources turn byte streams into points. Each StreamReaderWorker runs its own thread,
 * which reads up to 50 bytes at a time and pushes each chunk into the owner's buffer, tagged with
 * the source id and the current time. Pushing blocks until the buffer accepts the point. Read
 * timeouts count as idle periods, not errors: during one the worker sends either an empty
 * FileEntry or a point with no entry, as the owner's SendsEmptyOnEnd chooses. End of stream, any
 * other error, or idling past ReaderTimeout ends the thread after calling the owner's
 * OnReaderStopped hook.
 */
namespace App.Acquisition {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks.Dataflow;
    using App.Recording;
    using Icon.Elements.Common;

    public abstract class ReaderSourceBase : DataflowSourceBase {
        public ReaderSourceBase(SourceRegistry registry, string topic) : base(registry, topic) {
        }

        protected StreamReaderWorker CreateReader(string sourceId, Stream stream) {
            return new StreamReaderWorker(this, sourceId, stream);
        }

        protected virtual void OnReaderStopped(StreamReaderWorker reader) {
        }

        /// <summary>
        /// By default the idle time never reaches this limit, so timeouts alone stop a reader only
        /// when a subclass overrides it.
        /// </summary>
        protected virtual TimeSpan ReaderTimeout => TimeSpan.MaxValue;

        protected virtual bool SendsEmptyOnEnd => false;

        public class StreamReaderWorker {
            public StreamReaderWorker(ReaderSourceBase owner, string sourceId, Stream stream) {
                this.owner = owner;
                this.sourceId = sourceId;
                this.stream = stream;
                this.stopRequested = false;
                // The thread starts before the constructor returns, so reading, and even
                // OnReaderStopped, can happen before CreateReader hands the worker back.
                this.thread = new Thread(this.Run)
                {
                    Name = Resources2.StringTable.GetText90() + sourceId + Resources2.StringTable.GetText91()
                };
                this.thread.Start();
            }

            public void Stop() {
                // Stop only sets the flag and joins. The thread sees the flag after its current
                // Read returns, so a blocked read delays Stop until data arrives or the stream's
                // timeout fires.
                this.stopRequested = true;
                this.thread.Join();
            }

            private void Run() {
                var chunk = new byte[50];
                // TickCount is in milliseconds; subtracting this value from the current tick gives
                // the idle time.
                long lastDataTicks = Environment.TickCount;
                while (!this.stopRequested) {
                    int read;
                    try {
                        read = this.stream.Read(chunk, 0, chunk.Length);
                        // A zero-byte read is the end of the stream (end of file, peer closed).
                        if (read == 0) {
                            this.owner.OnReaderStopped(this);
                            break;
                        }
                    }
                    catch (Exception ex) {
                        // A timeout can surface as a TimeoutException, as an exception wrapping a
                        // SocketException with TimedOut or WouldBlock, as a direct SocketException
                        // with TimedOut, or as a message containing a fixed text. Any other
                        // exception ends the reader.
                        if (!(ex is TimeoutException ||
                              (ex.InnerException is SocketException exception &&
                               (exception.SocketErrorCode == SocketError.TimedOut || exception.SocketErrorCode == SocketError.WouldBlock)) ||
                              (ex is SocketException exception2 &&
                               exception2.SocketErrorCode == SocketError.TimedOut) ||
                              ex.Message.Contains(Resources2.StringTable.GetText92()))) {
                            Trace.TraceError(Resources2.StringTable.GetText95() + this.sourceId +
                                             Resources2.StringTable.GetText42() + ex.Message);
                            this.owner.OnReaderStopped(this);
                            break;
                        }

                        // With a ReaderTimeout of 30 s, a timeout 10 s after the last data sets
                        // read to 0 and produces an idle point; one at 31 s stops the reader.
                        if (TimeSpan.FromMilliseconds(Environment.TickCount - lastDataTicks) < this.owner.ReaderTimeout) {
                            read = 0;
                        }
                        else {
                            Trace.TraceError(Resources2.StringTable.GetText93() + this.owner.ReaderTimeout.TotalSeconds +
                                             Resources2.StringTable.GetText94());
                            this.owner.OnReaderStopped(this);
                            break;
                        }
                    }

                    if (read != 0) {
                        lastDataTicks = Environment.TickCount;
                        // The bytes are copied into an array of exact size because chunk is reused
                        // by the next Read.
                        var data = new byte[read];
                        Buffer.BlockCopy(chunk, 0, data, 0, read);
                        // Wait blocks this thread while the bounded buffer is full, which holds
                        // the stream back.
                        this.owner.buffer.SendAsync(new Point<FileEntry>(Clock.UtcNow(),
                            new FileEntry
                            {
                                Name = this.sourceId, Content = data
                            })).Wait();
                        continue;
                    }

                    if (this.owner.SendsEmptyOnEnd) {
                        this.owner.buffer.SendAsync(new Point<FileEntry>(Clock.UtcNow(),
                            new FileEntry
                            {
                                Name = this.sourceId, Content = new byte[0]
                            })).Wait();
                        continue;
                    }

                    // Otherwise a point carrying only a timestamp marks the idle period.
                    this.owner.buffer.SendAsync(new Point<FileEntry>(Clock.UtcNow())).Wait();
                }
            }

            private ReaderSourceBase owner;
            private string sourceId;
            private Stream stream;
            private Thread thread;
            /// <summary>
            /// The field is volatile so the worker thread sees the write made by Stop on another
            /// thread.
            /// </summary>
            private volatile bool stopRequested;
        }
    }
}
