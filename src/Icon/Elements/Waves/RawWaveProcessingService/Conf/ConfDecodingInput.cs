/*
 * Holds the input side of a configuration section as XML-bound settings: the input sources, the
 * encodings their data is decoded with, and a backup setting. The XmlArrayItem element names
 * decide which concrete subclass the XmlSerializer creates for each list entry, so one list can
 * mix kinds. ConfMotionCompensation and ConfProcessingModule both derive from it.
 */
using Icon.Elements.Common.Inputs;
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.TcpListen;
using Icon.Elements.Common.Inputs.Udp;
using System.Collections.Generic;
using System.Reflection;
using Icon.Elements.Common.InputBackup;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.Sim;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfDecodingInput {
        /// <summary>
        /// A Ref entry does not create an input; it reuses one the handler already knows, found by
        /// its to name.
        /// </summary>
        [XmlArrayItem("Tcp", typeof(ConfTcp))]
        [XmlArrayItem("File", typeof(ConfFile))]
        [XmlArrayItem("TcpConnect", typeof(ConfTcpConnect))]
        [XmlArrayItem("Udp", typeof(ConfUdp))]
        [XmlArrayItem("Serial", typeof(ConfSerialDotNet))]
        [XmlArrayItem("SimWaveRadarRex", typeof(ConfSimWaveRadarRex))]
        [XmlArrayItem("Ref", typeof(ConfInputRef))]
        public List<ConfInput> Inputs { get; set; } = null!;

        /// <summary>
        /// Raw yields no decoder, so entries go on undecoded.
        /// </summary>
        [XmlArrayItem("Raw", typeof(ConfRaw))]
        [XmlArrayItem("IpBufferTimestamp", typeof(ConfIpBufferTimestamp))]
        [XmlArrayItem("TS09", typeof(ConfTS09))]
        [XmlArrayItem("TS18", typeof(ConfTS18))]
        [XmlArrayItem("CsvHex", typeof(ConfCsvHex))]
        public List<ConfInputEncoding> InputEncoding { get; set; } = null!;

        /// <summary>
        /// Backup settings for this section's input data.
        /// </summary>
        public InputBackupConfigurationV2 InputBackup { get; set; } = null!;
    }
}
