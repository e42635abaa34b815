/*
 * Writes wave parameters as XML, one Record document per line. When no driver is configured,
 * GetOutput first sets up a file driver under OutputDir, then lets the base class build the output
 * around CreateSerializer.
 */
using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.InputBackup;
using Icon.Elements.Common.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using System.Reflection;
using System.Threading.Tasks.Dataflow;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfXmlOutput : ConfStreamOutput<StandardWaveParameters> {
        public string OutputDir { get; set; } = null!;

        public override DriverSetup<StandardWaveParameters> GetOutput(IResolver ctx) {
            // Driver is assigned on this object, so later calls reuse the same file driver; no
            // timing files are made, and file names follow the time format.
            if (Driver == null)
                Driver = new ConfFileStreamOutputDriver {
                    Configuration = new InputBackupConfiguration {
                        BaseDir = OutputDir,
                        CreateTimingFiles = false,
                        FileNameFormat = "yyyy-MM-dd_HH-mm-ss"
                    }
                };
            return base.GetOutput(ctx);
        }

        protected override byte[] FileHeader => new byte[0];

        /// <summary>
        /// Each parameter set becomes a Record (one part named after the source), written as one
        /// XML document per line.
        /// </summary>
        protected override IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> CreateSerializer(IResolver ctx) {
            var records = new Pipeline.RecordTransform<StandardWaveParameters>(ctx.Name).GetRecordBlock();
            // StandardWaveParameters is passed as an extra known type, so a Record carrying it can
            // be serialized.
            var serializer = new XmlSerializer(typeof(Icon.Elements.Common.Data.Record), new[] { typeof(StandardWaveParameters) });
            // Without the declaration, each line holds only the Record element.
            var settings = new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true };
            var xml = Pipeline.FileEntryBlock.Create<Icon.Elements.Common.Data.Record>(ctx.Name, point => {
                // A new writer per point keeps each document separate.
                var text = new System.IO.StringWriter();
                using (var writer = System.Xml.XmlWriter.Create(text, settings))
                    serializer.Serialize(writer, point.Value);
                // CRLF ends each document, so each record takes one line.
                return System.Text.Encoding.UTF8.GetBytes(text + "\r\n");
            });
            // Completing the encapsulated block completes records, which then completes xml;
            // Encapsulate reports xml's completion, so the base GetOutput stops the driver only
            // after the last line is produced.
            records.LinkTo(xml, new DataflowLinkOptions { PropagateCompletion = true });
            // Points enter at records and leave xml as file entries.
            return DataflowBlock.Encapsulate(records, xml);
        }
    }
}
