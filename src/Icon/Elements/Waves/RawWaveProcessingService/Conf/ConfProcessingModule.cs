/*
 * Describes one processing module of the service: besides the inherited inputs and encodings, it
 * names the wave drivers, quality control, spike filter and processing settings, an output
 * directory, the outputs for computed wave parameters and for raw elevation values, and a motion
 * compensation section.
 */
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.Outputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfProcessingModule : ConfDecodingInput {
        /// <summary>
        /// Read from an XML attribute named id, not from a child element.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; } = null!;

        /// <summary>
        /// Of the kinds shown, DatawellHva reports IsDirectional true, while TextFile and
        /// WaveRadarRex report false.
        /// </summary>
        [XmlArrayItem("DatawellHxv", typeof(ConfDatawellHxv))]
        [XmlArrayItem("DatawellHva", typeof(ConfDatawellHva))]
        [XmlArrayItem("TextFile", typeof(ConfTextFile))]
        [XmlArrayItem("WaveRadarRex", typeof(ConfWaveRadarRex))]
        public List<ConfWaveDriver> Drivers { get; set; } = null!;

        public string OutputDir { get; set; } = null!;

        public WaveQualityControlConfiguration InputQC { get; set; } = null!;

        public WaveSpikeFilterConfiguration SpikeFilter { get; set; } = null!;

        public WaveProcessingConfiguration WaveProcessingConfiguration { get; set; } = null!;

        /// <summary>
        /// These outputs take StandardWaveParameters; CustomText here is the generic closed over
        /// that type.
        /// </summary>
        [XmlArrayItem("WaveView", typeof(ConfWaveView))]
        [XmlArrayItem("YXXDRNmea", typeof(ConfYXXDRNmea))]
        [XmlArrayItem("Csv", typeof(ConfCsvOutput))]
        [XmlArrayItem("Xml", typeof(ConfXmlOutput))]
        [XmlArrayItem("CustomText", typeof(ConfCustomTextOutput<StandardWaveParameters>))]
        public List<ConfOutput<StandardWaveParameters>> Outputs { get; set; } = null!;

        /// <summary>
        /// Raw outputs take SeaSurfaceElevationValue points, and only CustomText is accepted.
        /// </summary>
        [XmlArrayItem("CustomText", typeof(ConfCustomTextOutput<SeaSurfaceElevationValue>))]
        public List<ConfOutput<SeaSurfaceElevationValue>> RawWaveOutputs { get; set; } = null!;

        /// <summary>
        /// Itself a ConfDecodingInput, so motion data has inputs and encodings separate from this
        /// module's.
        /// </summary>
        public ConfMotionCompensation MotionCompensation { get; set; } = null!;
    }
}
