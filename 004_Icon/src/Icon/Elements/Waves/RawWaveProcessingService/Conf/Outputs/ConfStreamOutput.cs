using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfStreamOutput<T> : ConfOutput<T> {
        private class Output<T1> : DriverSetup<T1> {
            public ITargetBlock<Point<T1>> Block { get; set; } = null!;
            public Task Completion { get; set; } = null!;
        }

        /// <summary>
        /// Exactly one driver element, picked by name. If it is omitted, Driver stays null despite
        /// the null-forgiving initializer.
        /// </summary>
        [XmlElement("Serial", typeof(ConfSerialStreamOutputDriver))]
        [XmlElement("File", typeof(ConfFileStreamOutputDriver))]
        [XmlElement("TcpConnect", typeof(ConfTcpConnectStreamOutputDriver))]
        [XmlElement("Ref", typeof(ConfStreamOutputDriverRef))]
        public ConfStreamOutputDriver Driver { get; set; } = null!;

        /// <summary>
        /// Header bytes supplied by each subclass. Several subclasses return an empty array,
        /// meaning no header.
        /// </summary>
        protected abstract byte[] FileHeader { get; }
    }
}
