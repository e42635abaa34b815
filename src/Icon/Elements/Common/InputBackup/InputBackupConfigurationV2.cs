/*
 * Extends the backup configuration with a list of stream output drivers, read from XML. Each child
 * element name chooses the concrete type that XmlSerializer creates.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Icon.Elements.Common.InputBackup;
namespace Icon.Elements.Common.InputBackup
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class InputBackupConfigurationV2 : InputBackupConfiguration
    {
        /// <summary>
        /// XmlSerializer reads only the element names listed here, so each new driver type needs
        /// its own line. The Ref type must derive from ConfStreamOutputDriver to be stored in this
        /// list.
        /// </summary>
        [XmlElement("Serial", typeof(Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.ConfSerialStreamOutputDriver))]
        [XmlElement("File", typeof(Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.ConfFileStreamOutputDriver))]
        [XmlElement("TcpConnect", typeof(Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.ConfTcpConnectStreamOutputDriver))]
        [XmlElement("Ref", typeof(Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.ConfStreamOutputDriverRef))]
        public List<Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.ConfStreamOutputDriver> Drivers { get; set; }
    }
}
