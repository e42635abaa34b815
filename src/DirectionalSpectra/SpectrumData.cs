/*
 * Stores a ready-made grid of direction-resolved spectral density, and converts any IWaveSource
 * grid back into a parametric WaveSpectrum. ToWaveSpectrum runs BuildComponent once per frequency
 * row. BuildComponent integrates the row over direction to get the density, and takes the
 * density-weighted vector mean of the bin directions as the mean direction. It then sums the
 * cosine and sine moments of each bin's offset from that mean, weighted by the bin's share of the
 * density.
 */
namespace DirectionalSpectra {
    /// <summary>
    /// Holds a precomputed frequency-by-direction grid; samples are indexed [frequency, direction]
    /// and must match the lengths of Frequencies and Directions.
    /// </summary>
    public class SpectrumData : global::Pipeline.IWaveSource {
        private double[] _frequencies;
        private double[] _frequencyWidths;
        private double[] _directions;
        private double[] _directionWidths;
        private double[,] _samples;
        public double[] Frequencies {
            get { return _frequencies; }
            private set { _frequencies = value; }
        }
        public double[] FrequencyWidths {
            get { return _frequencyWidths; }
            private set { _frequencyWidths = value; }
        }
        public double[] Directions {
            get { return _directions; }
            private set { _directions = value; }
        }
        public double[] DirectionWidths {
            get { return _directionWidths; }
            private set { _directionWidths = value; }
        }
        /// <summary>
        /// The arrays are kept by reference and their lengths are not checked, so later changes
        /// made by the caller show through in Sample and BuildComponent.
        /// </summary>
        public SpectrumData(double[] frequencies, double[] frequencyWidths, double[] directions, double[] directionWidths, double[,] samples) {
            Frequencies = frequencies;
            FrequencyWidths = frequencyWidths;
            Directions = directions;
            DirectionWidths = directionWidths;
            _samples = samples;
        }
        public double Sample(int frequencyIndex, int directionIndex) {
            return _samples[frequencyIndex, directionIndex];
        }
        /// <summary>
        /// One component per entry of Frequencies, in the same order, each collapsed over all
        /// directions.
        /// </summary>
        public static global::Icon.Elements.Waves.WaveSpectrum ToWaveSpectrum(global::Pipeline.IWaveSource source) {
            return new global::Icon.Elements.Waves.WaveSpectrum() {
                // Accepts any IWaveSource, so a DirectionalSpectrum can be passed here to turn its
                // grid back into components.
                Components = global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Range(0, source.Frequencies.Length), index => BuildComponent(source, index)))
            };
        }
        public static global::Icon.Elements.Waves.WaveSpectrumComponent BuildComponent(global::Pipeline.IWaveSource source, int index) {
            // Density is the integral over direction, Σ Sample × width. With DirectionalSpectrum
            // as the source, this returns each component's original density.
            double density = global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, source.Directions.Length), l => source.Sample(index, l) * source.DirectionWidths[l]);
            // Vector mean of the bin directions, weighted by Sample × width. Adding 2π before the
            // modulo moves atan2's (−π, π] result into [0, 2π). Equal weights at 0° and 90° give
            // 45°, and a result of −90° becomes 270°. An all-zero row gives atan2(0, 0) = 0.
            double direction = (global::System.Math.Atan2(global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, source.Directions.Length), l => source.Sample(index, l) * source.DirectionWidths[l] * global::System.Math.Sin(source.Directions[l] * global::System.Math.PI / 180d)),
                                                     global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, source.Directions.Length), l => source.Sample(index, l) * source.DirectionWidths[l] * global::System.Math.Cos(source.Directions[l] * global::System.Math.PI / 180d))) + global::System.Math.PI * 2d) % (global::System.Math.PI * 2d);
            double firstMoment = 0d;
            double secondMoment = 0d;
            double firstNormalizedMoment = 0d;
            double secondNormalizedMoment = 0d;
            for (int l = 0; l < source.Directions.Length; l++) {
                // Only bins with positive samples add weight. This also keeps an all-zero row from
                // dividing 0 by 0, and leaves every moment at 0.
                double share = source.Sample(index, l) > 0d ? source.Sample(index, l) * source.DirectionWidths[l] / density : 0d;
                // Offsets are measured from the mean direction in radians. A narrow spread centred
                // on the mean pushes the cosine sums toward 1 and the sine sums toward 0.
                double angle = source.Directions[l] * global::System.Math.PI / 180d - direction;
                firstMoment += global::System.Math.Cos(angle) * share;
                secondMoment += global::System.Math.Cos(2d * angle) * share;
                firstNormalizedMoment += global::System.Math.Sin(angle) * share;
                secondNormalizedMoment += global::System.Math.Sin(2d * angle) * share;
            }
            var component = new global::Icon.Elements.Waves.WaveSpectrumComponent() {
                // Frequency and width are copied from the source's row. Only the density, the
                // direction and the four moments are computed.
                CentralFrequency_Hz = source.Frequencies[index],
                Width_Hz = source.FrequencyWidths[index],
                SpectralDensity_M2pHz = density,
                DirectionFrom_deg = direction * 180d / global::System.Math.PI,
                FirstMoment = firstMoment,
                SecondMoment = secondMoment,
                FirstNormalizedMoment = firstNormalizedMoment,
                SecondNormalizedMoment = secondNormalizedMoment
            };
            // Called after every field is set, so it sees the computed density, direction and
            // moments.
            component.DeriveMissingParameters();
            return component;
        }
    }
}
