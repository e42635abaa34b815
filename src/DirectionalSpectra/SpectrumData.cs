namespace DirectionalSpectra {
    /// <summary>
    /// Holds a precomputed frequency-by-direction grid; samples are indexed [frequency, direction]
    /// and must match the lengths of Values and Weights.
    /// </summary>
    public class SpectrumData : global::Pipeline.IWaveSource {
        private double[] ef;
        private double[] eg;
        private double[] eh;
        private double[] ek;
        private double[,] el;
        public double[] Values {
            get { return ef; }
            private set { ef = value; }
        }
        public double[] ValuesSnapshot {
            get { return eg; }
            private set { eg = value; }
        }
        public double[] Weights {
            get { return eh; }
            private set { eh = value; }
        }
        public double[] WeightsSnapshot {
            get { return ek; }
            private set { ek = value; }
        }
        public SpectrumData(double[] values, double[] valuesSnapshot, double[] weights, double[] weightsSnapshot, double[,] samples) {
            Values = values;
            ValuesSnapshot = valuesSnapshot;
            Weights = weights;
            WeightsSnapshot = weightsSnapshot;
            el = samples;
        }
        public double Sample(int valueIndex, int weightIndex) {
            return el[valueIndex, weightIndex];
        }
        /// <summary>
        /// One component per entry of Values, in the same order, each collapsed over all
        /// directions.
        /// </summary>
        public static global::Icon.Elements.Waves.WaveSpectrum ToWaveSpectrum(global::Pipeline.IWaveSource source) {
            return new global::Icon.Elements.Waves.WaveSpectrum() {
                Components = global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Range(0, source.Values.Length), index => BuildComponent(source, index)))
            };
        }
        public static global::Icon.Elements.Waves.WaveSpectrumComponent BuildComponent(global::Pipeline.IWaveSource source, int index) {
            // Integrates density times bin width over direction, undoing the per-degree scaling
            // used in DirectionalSpectrum.Sample.
            double density = global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, source.Weights.Length), l => source.Sample(index, l) * source.WeightsSnapshot[l]);
            // Mean direction is the atan2 of the energy-weighted sine and cosine sums. Adding 2pi
            // before the modulo maps the (-pi, pi] result into [0, 2pi), so -90 degrees becomes
            // 270.
            double direction = (global::System.Math.Atan2(global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, source.Weights.Length), l => source.Sample(index, l) * source.WeightsSnapshot[l] * global::System.Math.Sin(source.Weights[l] * global::System.Math.PI / 180d)),
                                                     global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, source.Weights.Length), l => source.Sample(index, l) * source.WeightsSnapshot[l] * global::System.Math.Cos(source.Weights[l] * global::System.Math.PI / 180d))) + global::System.Math.PI * 2d) % (global::System.Math.PI * 2d);
            double firstMoment = 0d;
            double secondMoment = 0d;
            double firstNormalizedMoment = 0d;
            double secondNormalizedMoment = 0d;
            for (int l = 0; l < source.Weights.Length; l++) {
                // Non-positive samples add nothing to the moments, so a frequency with zero total
                // density never divides 0 by 0. Negative samples still reduce the density summed
                // above.
                double Dirs = source.Sample(index, l) > 0d ? source.Sample(index, l) * source.WeightsSnapshot[l] / density : 0d;
                // Angles are measured from the mean direction. With all energy in one bin at 90
                // degrees, the mean is pi/2, both cosine moments are 1, and both sine moments are
                // 0.
                double Dir = source.Weights[l] * global::System.Math.PI / 180d - direction;
                firstMoment += global::System.Math.Cos(Dir) * Dirs;
                secondMoment += global::System.Math.Cos(2d * Dir) * Dirs;
                firstNormalizedMoment += global::System.Math.Sin(Dir) * Dirs;
                secondNormalizedMoment += global::System.Math.Sin(2d * Dir) * Dirs;
            }
            var _Target = new global::Icon.Elements.Waves.WaveSpectrumComponent() {
                CentralFrequency_Hz = source.Values[index],
                Width_Hz = source.ValuesSnapshot[index],
                SpectralDensity_M2pHz = density,
                DirectionFrom_deg = direction * 180d / global::System.Math.PI,
                FirstMoment = firstMoment,
                SecondMoment = secondMoment,
                FirstNormalizedMoment = firstNormalizedMoment,
                SecondNormalizedMoment = secondNormalizedMoment
            };
            // Runs only after all the measured fields are set, so any derived values are computed
            // from this component's moments and direction.
            _Target.DeriveMissingParameters();
            return _Target;
        }
    }
}
