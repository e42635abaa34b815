/*
 * Keeps a TCP connection to the configured host and port and feeds its stream to a base-class
 * reader. Start launches a background connect loop. Each attempt first pushes an empty entry for
 * the source into the base buffer, then resolves the host, connects and creates the reader; a
 * failure waits the reconnect interval and retries. When the reader stops, OnReaderStopped
 * disposes the client and starts a new loop. Stop sets the stop flag under both locks, stopping
 * further clients and readers, then waits for the current loop.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Common.Inputs.TcpConnect;

namespace App.Acquisition
{
    public class TcpConnectInput : ReaderSourceBase
    {
        private TcpConnectConfiguration Configuration;
        private Task task;
        private TcpClient tcpClient;
        private StreamReaderWorker reader;
        /// <summary>
        /// Guards tcpClient, reader and stop against concurrent use by Stop, the connect loop and
        /// OnReaderStopped.
        /// </summary>
        private object tcpClientLock = new object();
        /// <summary>
        /// Stop holds this lock while tearing down. OnReaderStopped only tries to take it and gives
        /// up when another thread holds it, so no reconnect is started while Stop runs on another
        /// thread.
        /// </summary>
        private object workerTaskLock = new object();
        private bool stop = false;

        public TcpConnectInput( TcpConnectConfiguration configuration, SourceRegistry registry, string topic )
        : base( registry, topic ) => Configuration = configuration;

        public override void Start()
        {
            base.Start();
            task = WorkerTask();
        }

        /// <summary>
        /// The base reader's timeout comes from the configured connection timeout in seconds.
        /// </summary>
        protected override TimeSpan ReaderTimeout => TimeSpan.FromSeconds( Configuration.ConnectionTimeout_Seconds );

        public override void Stop()
        {
            lock( workerTaskLock )
            lock( tcpClientLock )
            {
                if( reader != null ) reader.Stop();
                if( tcpClient != null ) tcpClient.Dispose();
                stop = true;
            }

            // Once stop is set no new loop is started, so this waits for the last one. That loop
            // returns at its next stop check or when its pending connect throws.
            task.Wait();
            base.Stop();
        }

        private async Task WorkerTask()
        {
            var sourceId = $"{Configuration.Host}{Resources2.StringTable.GetText76()}{Configuration.Port}";

            while( true )
            {
                // Each attempt begins by sending an empty entry named after the source, stamped
                // with the current time; Wait blocks until the buffer accepts it.
                var blank = new Point< FileEntry >( Clock.UtcNow(), new FileEntry { Name = sourceId, Content = Array.Empty< byte >() } );
                DataflowBlock.SendAsync( buffer, blank ).Wait();

                try
                {
                    lock( tcpClientLock )
                    {
                        // Checked before a client is made, so a loop still running after Stop
                        // exits instead of opening a new connection.
                        if( stop ) return;
                        tcpClient?.Dispose();
                        // The 100 ms receive timeout applies to reads on the socket.
                        tcpClient = new TcpClient( ) { ReceiveTimeout = 100 };
                    }

                    // ConnectAsync() may get stuck when network problems occur.
                    // When that is going on, just wait until it eventually throws an exception.
                    // The host is resolved first: on Mono a connect by host name never completes
                    // once Stop has disposed the client, while a connect by address throws.
                    var addresses = await Dns.GetHostAddressesAsync( Configuration.Host ).ConfigureAwait( false );
                    await tcpClient.ConnectAsync( addresses, Configuration.Port ).ConfigureAwait( false );

                    lock( tcpClientLock )
                    {
                        // Stop may have disposed the client during the connect; checking again
                        // here keeps a reader from being created on a stopped input.
                        if( stop ) return;
                        reader = CreateReader( sourceId, tcpClient.GetStream() );
                    }

                    Trace.TraceInformation( $"{Resources2.StringTable.GetText113()}{Configuration.Host}{Resources2.StringTable.GetText76()}{Configuration.Port}" );
                    // The loop ends once a reader exists; after that, reconnection is driven by
                    // OnReaderStopped.
                    return;
                }
                catch( Exception ) { Trace.TraceWarning( $"{Resources2.StringTable.GetText114()}{Configuration.Host}{Resources2.StringTable.GetText76()}{Configuration.Port}{Resources2.StringTable.GetText115()}{Configuration.ReconnectInterval_Seconds}{Resources2.StringTable.GetText94()}" ); }

                // Reached only after a failed attempt. For example, a ReconnectInterval_Seconds of
                // 5 gives a 5 s pause before the next empty entry and connect.
                await Task.Delay( TimeSpan.FromSeconds( Configuration.ReconnectInterval_Seconds ) ).ConfigureAwait( false );
            }
        }

        protected override void OnReaderStopped( StreamReaderWorker worker )
        {
            base.OnReaderStopped( worker );
            // If another thread holds the lock, as during Stop, the reader's end is not treated as
            // a lost connection.
            if( !Monitor.TryEnter( workerTaskLock ) ) return;
            try
            {
                lock( tcpClientLock )
                {
                    if( stop ) return;
                    tcpClient.Dispose();
                    tcpClient = null;
                    // The new loop sends a fresh empty entry and connects again with no initial
                    // delay.
                    task = WorkerTask(); // Re-open the connection as soon as possible.
                }
            }
            finally { Monitor.Exit( workerTaskLock ); }

            Trace.TraceWarning( $"{Resources2.StringTable.GetText105()}{Configuration.Host}{Resources2.StringTable.GetText76()}{Configuration.Port}{Resources2.StringTable.GetText106()}" );
        }
    }
}
