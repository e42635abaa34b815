using App.Recording;
using Hosting;
using Icon.Elements.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers {
    /// <summary>
    /// Reads radar sentences whose first field is the range to the sea surface in metres; the
    /// elevation is AirGap_Metres minus the range. The mean range over the averaging period is
    /// added to the parameters as AirGap_Mean_m once the samples span MinDataPortion of it.
    /// </summary>
    public class WaveRadarRexDriver : ParsedRecordDecoder<SeaSurfaceElevationValue>, IWaveDriver<SeaSurfaceElevationValue> {
        private readonly WaveRadarRexDriverConfiguration configuration;
        private readonly LinkedList<Point<double>> ranges = new LinkedList<Point<double>>();
        private DateTimeOffset lastTime;

        public WaveRadarRexDriver(WaveRadarRexDriverConfiguration configuration) {
            this.configuration = configuration;
        }

        public ISourceBlock<Point<StandardWaveParameters>> Parameters => null;

        protected override string Label() => "Wave radar REX";

        /// <summary>
        /// The frame's arrival time is kept for the air-gap average of the value parsed next.
        /// </summary>
        protected override async Task ParseAsync(LinkedList<Point<SeaSurfaceElevationValue>> target, string data, DateTimeOffset now) {
            lastTime = now;
            await base.ParseAsync(target, data, now);
        }

        /// <summary>
        /// With ValidateChecksum off, any line from a '$' up to its line feed is a sentence,
        /// whatever its checksum.
        /// </summary>
        protected override LineSpan FindFrame(string data) {
            if (configuration.ValidateChecksum) return base.FindFrame(data);
            var start = data.IndexOf('$');
            var end = start == -1 ? -1 : data.IndexOf('\n', start);
            return end == -1 ? null : new LineSpan(start, end - start + 1);
        }

        protected override bool TryParseValue(NmeaSentence sentence, out SeaSurfaceElevationValue value) {
            value = null;
            if (sentence.Fields.Length == 0 || !double.TryParse(sentence.Fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var range)) return false;
            var period = TimeSpan.FromMinutes(configuration.AirGapAveragingPeriod_Minutes);
            ranges.AddLast(new Point<double>(lastTime, range));
            while (ranges.First.Value.Timestamp < lastTime - period) ranges.RemoveFirst();
            double? mean = null;
            if (lastTime - ranges.First.Value.Timestamp >= TimeSpan.FromTicks((long)(period.Ticks * configuration.AirGapAveragingMinDataPortion)))
                mean = ranges.Average(point => point.Value);
            value = new SeaSurfaceElevationValue {
                SurfaceElevation_m = configuration.AirGap_Metres - range,
                North = double.NaN,
                East = double.NaN,
                Augment = parameters => parameters.AirGap_Mean_m = mean ?? parameters.AirGap_Mean_m
            };
            return true;
        }
    }
}
