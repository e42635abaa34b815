/*
 * Binds one UdpClient to each port from Port to EndPort, or to Port alone when EndPort is lower.
 * Each client is wrapped in a UdpDatagramStream and read by its own worker, with the local
 * endpoint as source id. Ports that fail to bind are logged and skipped. Stop stops the readers,
 * then disposes the sockets, then completes the buffer.
 */
namespace App.Acquisition {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net.Sockets;
    using App.Recording;
    using Icon.Elements.Common.Inputs.Udp;

    public class UdpSource : ReaderSourceBase {
        public UdpSource(UdpConfiguration configuration, SourceRegistry registry, string topic) : base(registry, topic) {
            this.configuration = configuration;
        }

        public override void Start() {
            base.Start();
            for (var i = this.configuration.Port; i <= Math.Max(this.configuration.Port, this.configuration.EndPort); i++) {
                UdpClient udpClient;
                try {
                    udpClient = new UdpClient(i);
                    // The 100 ms timeout makes Receive throw a timed-out SocketException
                    // regularly, so each worker checks its stop flag and sends idle points.
                    udpClient.Client.ReceiveTimeout = 100;
                    Trace.TraceInformation(Resources2.StringTable.GetText96() + udpClient.Client.LocalEndPoint);
                }
                catch (Exception ex) {
                    Trace.TraceError(Resources2.StringTable.GetText97() + i + Resources2.StringTable.GetText42() + ex.Message);
                    continue;
                }

                this.clients.Add(udpClient);
                var sourceId = udpClient.Client.LocalEndPoint.ToString();
                var stream = new UdpDatagramStream(udpClient);
                this.readers.Add(this.CreateReader(sourceId, stream));
            }
        }

        public override void Stop() {
            // Readers are joined before their sockets are disposed, so none is still reading from
            // a closed socket.
            foreach (var item in this.readers) {
                item.Stop();
            }

            foreach (var udpClient in this.clients) {
                try {
                    udpClient.Dispose();
                }
                catch (Exception ex) {
                    Trace.TraceError(Resources2.StringTable.GetText98() + udpClient.Client.LocalEndPoint +
                                     Resources2.StringTable.GetText42() + ex.Message);
                }
            }

            base.Stop();
        }

        /// <summary>
        /// Idle periods always yield an empty entry named after the port rather than a point with
        /// only a timestamp.
        /// </summary>
        protected override bool SendsEmptyOnEnd => true;

        private UdpConfiguration configuration;
        private List<UdpClient> clients = new();
        private List<StreamReaderWorker> readers = new();
    }
}
