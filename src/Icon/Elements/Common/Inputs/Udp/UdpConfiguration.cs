/*
 * Port range for UDP sources; an EndPort below Port binds only Port.
 */
namespace Icon.Elements.Common.Inputs.Udp {
    public class UdpConfiguration {
        public int Port {
            get; set;
        }

        public int EndPort {
            get; set;
        }
    }
}
