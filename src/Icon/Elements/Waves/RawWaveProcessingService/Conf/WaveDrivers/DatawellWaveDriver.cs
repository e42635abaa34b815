using App.Recording;
using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.InputBackup;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    /// <summary>
    /// Reads buoy telemetry, one message per entry as the input encoding (CsvHex) hands it over.
    /// Wave records are assembled into parameter sets, which leave on Parameters with the latest
    /// position, battery, temperature and current values applied; the buoy sends no elevations.
    /// </summary>
    public class DatawellWaveDriver : StatusInput<SeaSurfaceElevationValue>, IWaveDriver<SeaSurfaceElevationValue> {
        private readonly Pipeline.WaveParameterAssembler assembler = new Pipeline.WaveParameterAssembler();
        private readonly Dictionary<int, Pipeline.MessageParser> latest = new Dictionary<int, Pipeline.MessageParser>();
        private readonly BufferBlock<Point<StandardWaveParameters>> parameters = new BufferBlock<Point<StandardWaveParameters>>();
        private INotifier record_log;
        private INotifier error_log;

        private readonly InputBackupWriter telemetryFiles;

        /// <summary>
        /// With an outputDir, every valid message is also kept, as received, in a daily file under it.
        /// </summary>
        public DatawellWaveDriver(string outputDir) {
            if (outputDir != null)
                telemetryFiles = new InputBackupWriter(new InputBackupConfiguration { BaseDir = outputDir, FileNameFormat = "yyyy-MM-dd" });
            Propagator.Completion.ContinueWith(task => {
                parameters.Complete();
                telemetryFiles?.Target.Complete();
            });
        }

        public ISourceBlock<Point<StandardWaveParameters>> Parameters => parameters;

        /// <summary>
        /// Messages failing their CRC, of an unknown type or too short are counted as errors.
        /// </summary>
        public new void Attach(SourceRegistry host, string portId, string sslId) {
            base.Attach(host, portId, sslId);
            record_log = host.Register(sslId, portId, "Telemetry records", value => value == 0);
            error_log = host.Register(sslId, portId, "Telemetry errors", value => value != 0);
        }

        protected override string Label() => "Datawell";

        protected override TimeSpan GetTimeout() => TimeSpan.FromSeconds(10d);

        /// <summary>
        /// The messages carry no framing of their own: each entry is decoded as it arrives, so
        /// everything buffered is one whole message.
        /// </summary>
        protected override LineSpan FindFrame(string data) => data.Length == 0 ? null : new LineSpan(0, data.Length);

        protected override async Task ParseAsync(LinkedList<Point<SeaSurfaceElevationValue>> target, string data, DateTimeOffset now) {
            var bytes = ToBytes(data);
            var record = Pipeline.MessageParser.Parse(bytes);
            if (record == null) {
                error_log?.Notify(1);
                return;
            }
            record_log?.Notify(1);
            MarkUpdated(now);
            if (telemetryFiles != null)
                await telemetryFiles.Target.SendAsync(new Point<FileEntry>(now, new FileEntry { Name = "telemetry", Content = bytes }));
            latest[record.GetRecordType()] = record;
            var point = assembler.Accept(record);
            if (point == null) return;
            foreach (var other in latest.Values) other.Apply(point.Value);
            if (point.Value.Spectrum != null) point.Value.ApplyDefaults();
            await parameters.SendAsync(point);
        }
    }
}
