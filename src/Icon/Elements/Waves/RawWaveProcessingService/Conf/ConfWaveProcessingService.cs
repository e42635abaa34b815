/*
 * Root of the service's XML configuration, bound to a WaveProcessingService element: service-wide
 * inputs, stream output drivers, the processing modules and the web view server settings.
 */
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.Udp;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.Sim;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    [XmlRoot("WaveProcessingService")]
    public class ConfWaveProcessingService {
        /// <summary>
        /// Unlike ConfDecodingInput.Inputs, File and Ref are not listed, so such elements are not
        /// read into this list.
        /// </summary>
        [XmlArrayItem("Tcp", typeof(ConfTcp))]
        [XmlArrayItem("TcpConnect", typeof(ConfTcpConnect))]
        [XmlArrayItem("Udp", typeof(ConfUdp))]
        [XmlArrayItem("Serial", typeof(ConfSerialDotNet))]
        [XmlArrayItem("SimWaveRadarRex", typeof(ConfSimWaveRadarRex))]
        public List<ConfInput> Inputs { get; set; } = null!;
        
        /// <summary>
        /// Service-level drivers; no Ref kind is listed, so each entry is a concrete serial, file
        /// or TCP-connect driver.
        /// </summary>
        [XmlArrayItem("Serial", typeof(ConfSerialStreamOutputDriver))]
        [XmlArrayItem("File", typeof(ConfFileStreamOutputDriver))]
        [XmlArrayItem("TcpConnect", typeof(ConfTcpConnectStreamOutputDriver))]
        public List<ConfStreamOutputDriver> Outputs { get; set; } = null!;

        /// <summary>
        /// Each ProcessingModule element becomes one module with its own drivers and outputs.
        /// </summary>
        [XmlArrayItem("ProcessingModule", typeof(ConfProcessingModule))]
        public List<ConfProcessingModule> Modules { get; set; } = null!;

        public ConfWebViewServer WebViewServer { get; set; } = null!;
    }
}
