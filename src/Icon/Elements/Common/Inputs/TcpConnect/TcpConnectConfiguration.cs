/*
 * Settings for a TCP client source: host and port, plus a reconnect interval and a connection
 * timeout in seconds, both defaulting to 5.
 */
namespace Icon.Elements.Common.Inputs.TcpConnect {
    public class TcpConnectConfiguration {
        public string Host {
            get; set;
        }

        public int Port {
            get; set;
        }

        public double ReconnectInterval_Seconds {
            get; set;
        } = 5;

        public double ConnectionTimeout_Seconds {
            get; set;
        } = 5;
    }
}
