/*
 * Listener settings: the port range to bind, and which part of the endpoint a connection's source
 * id is built from.
 */
namespace Icon.Elements.Common.Inputs.TcpListen {
    using App.Recording;

    public class TcpListenConfiguration {
        public int Port {
            get; set;
        }

        public int EndPort {
            get; set;
        }

        public Priority SourceIdType {
            get; set;
        }
    }
}
