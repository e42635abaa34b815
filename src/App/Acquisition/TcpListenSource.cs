/*
 * Listens on each port from Port to EndPort, or on Port alone when EndPort is lower. Each accepted
 * TCP connection becomes a stream reader feeding the shared buffer. Every listener runs its own
 * accept loop until it is stopped. Open connections are kept in a dictionary keyed by reader,
 * locked on itself and capped at 50. Stop shuts the listeners, waits for the accept loops, then
 * stops each reader and disposes its client while holding stopLock. OnReaderStopped only
 * try-enters that lock, so a reader ending while Stop joins its thread returns instead of
 * deadlocking.
 */
namespace App.Acquisition {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Threading.Tasks.Dataflow;
    using App.Recording;
    using Icon.Elements.Common;
    using Icon.Elements.Common.Inputs.TcpListen;

    public class TcpListenSource : ReaderSourceBase {
        public TcpListenSource(TcpListenConfiguration configuration, SourceRegistry registry, string topic) : base(registry, topic) {
            this.configuration = configuration;
        }

        public override void Start() {
            // The receive loop and the completion continuation are set up before any connection
            // can produce points.
            base.Start();
            // With Port 5000 and EndPort 5002, three listeners open; with EndPort 0, only 5000.
            for (var i = this.configuration.Port; i <= Math.Max(this.configuration.Port, this.configuration.EndPort); i++) {
                try {
                    var tcpListener = new TcpListener(IPAddress.Any, i);
                    tcpListener.Start();
                    Trace.TraceInformation(Resources2.StringTable.GetText99() + tcpListener.LocalEndpoint);
                    this.listeners.Add(tcpListener);
                    this.acceptTasks.Add(this.AcceptLoopAsync(tcpListener));
                }
                catch (Exception ex) {
                    // A port that fails to bind is logged and skipped; the other ports still
                    // start.
                    Trace.TraceError(Resources2.StringTable.GetText100() + i + Resources2.StringTable.GetText42() + ex.Message);
                }
            }
        }

        private async Task AcceptLoopAsync(TcpListener listener) {
            while (true) {
                // When ids are local endpoints, an empty entry named after the listener is sent at
                // loop start and again after each accepted or refused client.
                if (this.SendsEmptyOnEnd) {
                    this.buffer.SendAsync(new Point<FileEntry>(Clock.UtcNow(),
                        new FileEntry
                        {
                            Name = listener.LocalEndpoint.ToString(), Content = new byte[0]
                        })).Wait();
                }

                try {
                    var client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                    // The 100 ms timeout makes the reader's blocking Read return regularly, so a
                    // silent peer can't hold up Stop or the idle points.
                    client.ReceiveTimeout = 100;
                    lock (this.connections) {
                        // A new client is refused once 50 connections are open.
                        if (this.connections.Count >= 50) {
                            Trace.TraceWarning(Resources2.StringTable.GetText109() +
                                               client.Client.RemoteEndPoint + Resources2.StringTable.GetText103() + listener.LocalEndpoint +
                                               Resources2.StringTable.GetText110());
                            try {
                                client.Dispose();
                            }
                            catch (Exception ex) {
                                Trace.TraceError(Resources2.StringTable.GetText104() +
                                                 client.Client.RemoteEndPoint + Resources2.StringTable.GetText103() + listener.LocalEndpoint +
                                                 Resources2.StringTable.GetText42() + ex.Message);
                            }

                            continue;
                        }

                        Trace.TraceInformation(Resources2.StringTable.GetText111() + client.Client.RemoteEndPoint + Resources2.StringTable.GetText103() +
                                               listener.LocalEndpoint);
                        string sourceId;
                        // Priority.High uses the local endpoint, shared by clients reaching the
                        // same local address and port. Normal uses the remote endpoint, and any
                        // other value only the remote IP address.
                        switch (this.configuration.SourceIdType) {
                            case Priority.High:
                                sourceId = client.Client.LocalEndPoint.ToString();
                                break;
                            case Priority.Normal:
                                sourceId = client.Client.RemoteEndPoint.ToString();
                                break;
                            default:
                                sourceId = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                                break;
                        }

                        // The reader is created inside the lock, so one that stops at once waits
                        // in OnReaderStopped until its entry below is added.
                        var reader = this.CreateReader(sourceId, client.GetStream());
                        this.connections[reader] = new ConnectionEntry
                        {
                            Client = client, Reader = reader
                        };
                    }
                }
                catch (Exception ex2) {
                    // Stopping the listener makes the pending accept throw. During Stop this is
                    // expected and not logged, and either way the loop ends.
                    if (!this.stopping) {
                        Trace.TraceError(Resources2.StringTable.GetText112() + listener.LocalEndpoint + Resources2.StringTable.GetText42() + ex2.Message);
                    }

                    break;
                }
            }
        }

        public override void Stop() {
            this.stopping = true;
            foreach (var item in this.listeners) {
                try {
                    item.Stop();
                }
                catch (Exception ex) {
                    Trace.TraceError(Resources2.StringTable.GetText101() + item.LocalEndpoint + Resources2.StringTable.GetText42() + ex.Message);
                }
            }

            // Once every accept loop has ended, no new entry can appear while the dictionary is
            // walked.
            Task.WaitAll(this.acceptTasks.ToArray());
            // Holding stopLock makes the readers' OnReaderStopped calls return early. Otherwise
            // they could not remove entries from the dictionary while it is being enumerated here.
            lock (this.stopLock) {
                lock (this.connections) {
                    foreach (var entry in this.connections.Values) {
                        Trace.TraceInformation(Resources2.StringTable.GetText102() + entry.Client.Client.RemoteEndPoint +
                                               Resources2.StringTable.GetText103() + entry.Client.Client.LocalEndPoint);
                        entry.Reader.Stop();
                        try {
                            entry.Client.Dispose();
                        }
                        catch (Exception ex2) {
                            Trace.TraceError(Resources2.StringTable.GetText104() +
                                             entry.Client.Client.RemoteEndPoint + Resources2.StringTable.GetText103() + entry.Client.Client.LocalEndPoint +
                                             Resources2.StringTable.GetText42() + ex2.Message);
                        }
                    }
                }
            }

            // The buffer is completed last, so points the readers already queued still drain to
            // the targets.
            base.Stop();
        }

        protected override void OnReaderStopped(StreamReaderWorker reader) {
            base.OnReaderStopped(reader);
            // This fails only while Stop holds the lock, and Stop then disposes this client
            // itself.
            if (!Monitor.TryEnter(this.stopLock)) {
                return;
            }

            try {
                lock (this.connections) {
                    try {
                        this.connections[reader].Client.Dispose();
                    }
                    catch (Exception ex) {
                        Trace.TraceError(Resources2.StringTable.GetText104() +
                                         this.connections[reader].Client.Client.RemoteEndPoint + Resources2.StringTable.GetText103() +
                                         this.connections[reader].Client.Client.LocalEndPoint + Resources2.StringTable.GetText42() + ex.Message);
                    }

                    this.connections.Remove(reader);
                }
            }
            finally {
                Monitor.Exit(this.stopLock);
            }
        }

        /// <summary>
        /// Empty entries are used only when ids are local endpoints, matching the markers
        /// AcceptLoopAsync sends before each accept.
        /// </summary>
        protected override bool SendsEmptyOnEnd => this.configuration.SourceIdType == Priority.High;

        private TcpListenConfiguration configuration;
        private volatile bool stopping;
        private List<TcpListener> listeners = new();
        private List<Task> acceptTasks = new();
        private object stopLock = new();

        /// <summary>
        /// Keyed by reader because OnReaderStopped receives only the reader.
        /// </summary>
        private Dictionary<StreamReaderWorker, ConnectionEntry> connections = new();

        /// <summary>
        /// Pairs a client with its reader so both can be shut down together.
        /// </summary>
        private class ConnectionEntry {
            public TcpClient Client { get; set; }

            public StreamReaderWorker Reader { get; set; }
        }
    }
}
