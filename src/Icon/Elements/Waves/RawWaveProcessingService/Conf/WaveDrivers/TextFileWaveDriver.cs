using App.Recording;
using Hosting;
using Icon.Elements.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    /// <summary>
    /// Reads one elevation per text line. The regex names its fields: SurfaceElevation_m, and
    /// optionally Timestamp (read with TimestampFormat; without it the arrival time is used).
    /// Timeout is in seconds.
    /// </summary>
    public class TextFileWaveDriver : StatusInput<SeaSurfaceElevationValue>, IWaveDriver<SeaSurfaceElevationValue> {
        private readonly TextFileWaveDriverConfiguration configuration;
        private readonly Regex regex;
        private INotifier error_log;

        public TextFileWaveDriver(TextFileWaveDriverConfiguration configuration) {
            this.configuration = configuration;
            this.regex = new Regex(configuration.Regex);
        }

        public ISourceBlock<Point<StandardWaveParameters>> Parameters => null;

        public new void Attach(SourceRegistry host, string portId, string sslId) {
            base.Attach(host, portId, sslId);
            error_log = host.Register(sslId, portId, "Unparseable lines", value => value != 0);
        }

        protected override string Label() => "Text file";

        /// <summary>
        /// With timestamps in the lines, arrival times would run ahead of the data, so the
        /// arrival time is sent as a marker only when the regex has no Timestamp field.
        /// </summary>
        protected override bool TryParseTimestamp(DateTimeOffset nowUtc, out DateTimeOffset updateCondition) {
            return base.TryParseTimestamp(nowUtc, out updateCondition) && Array.IndexOf(regex.GetGroupNames(), "Timestamp") == -1;
        }

        protected override TimeSpan GetTimeout() => TimeSpan.FromSeconds(configuration.Timeout);

        /// <summary>
        /// The first non-empty line ending in CR or LF, framed as the CsvHex lines are.
        /// </summary>
        protected override LineSpan FindFrame(string data) => CsvHexDecoder.FindLine(data);

        protected override async Task ParseAsync(LinkedList<Point<SeaSurfaceElevationValue>> target, string data, DateTimeOffset now) {
            var match = regex.Match(data);
            var timestamp = now;
            if (!match.Success
                || match.Groups["Timestamp"].Success && !DateTimeOffset.TryParseExact(match.Groups["Timestamp"].Value, configuration.TimestampFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out timestamp)
                || !double.TryParse(match.Groups["SurfaceElevation_m"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var elevation)) {
                error_log?.Notify(1);
                return;
            }
            MarkUpdated(now);
            target.AddLast(new Point<SeaSurfaceElevationValue>(timestamp, new SeaSurfaceElevationValue { SurfaceElevation_m = elevation, North = double.NaN, East = double.NaN }));
        }
    }
}
