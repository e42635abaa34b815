/*
 * Builds a directional wave spectrum from a parametric one. Each component of the wrapped spectrum
 * becomes one frequency row, and the full circle is split into equal direction bins. Sample
 * spreads a component's density over those bins with a cos-2s shaped weight, rescaled so the
 * weights of a row sum to one. It then divides by the bin width, so summing Sample times
 * DirectionWidths over a row gives back the component's density.
 */
namespace DirectionalSpectra {
    /// <summary>
    /// Expands each parametric component into a grid over frequency (Frequencies, with bin widths
    /// in FrequencyWidths) and direction (Directions, bin starts in degrees, widths in
    /// DirectionWidths).
    /// </summary>
    public class DirectionalSpectrum : global::Pipeline.IWaveSource {
        private readonly global::Icon.Elements.Waves.WaveSpectrum _spectrum;
        private double[] _frequencies;
        private double[] _frequencyWidths;
        private double[] _directions;
        private double[] _directionWidths;
        public double[] Frequencies {
            get {
                return _frequencies;
            }
            private set {
                _frequencies = value;
            }
        }
        public double[] FrequencyWidths {
            get {
                return _frequencyWidths;
            }
            private set {
                _frequencyWidths = value;
            }
        }
        public double[] Directions {
            get {
                return _directions;
            }
            private set {
                _directions = value;
            }
        }
        public double[] DirectionWidths {
            get {
                return _directionWidths;
            }
            private set {
                _directionWidths = value;
            }
        }
        public DirectionalSpectrum(global::Icon.Elements.Waves.WaveSpectrum spectrum, int directionCount) {
            // directionCount 36 gives step 10, Directions 0, 10, ..., 350 and every width 10. A
            // count of zero leaves both direction arrays empty, and a negative count makes Range
            // throw.
            double step = 360d / directionCount;
            _spectrum = spectrum;
            Frequencies = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(spectrum.Components, component => component.CentralFrequency_Hz));
            FrequencyWidths = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(spectrum.Components, component => component.Width_Hz));
            Directions = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(global::System.Linq.Enumerable.Range(0, directionCount), index => index * step));
            DirectionWidths = global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Repeat(step, directionCount));
        }
        double EvaluateSpreading(int componentIndex, int directionIndex) {
            var component = _spectrum.Components[componentIndex];
            // Converts the spread to radians and sets the sharpness exponent s = 2/spread² − 1. A
            // 30° spread gives 0.524 rad and s ≈ 6.29, so the weight is cos(angle/2) raised to
            // about 12.6.
            double spread = component.Spread_deg.Value * global::System.Math.PI / 180d;
            double exponent = 2d / (spread * spread) - 1d;
            double angle = (this.Directions[directionIndex] - component.DirectionFrom_deg.Value) * global::System.Math.PI / 180d;
            // Wraps the bin-minus-mean difference into [−π, π]. Bin 350° with mean 10° gives 340°,
            // which wraps to −20°, so the half-angle cosine below is not negative.
            for (; angle > global::System.Math.PI; angle -= global::System.Math.PI * 2d) { }
            for (; angle < -global::System.Math.PI; angle += global::System.Math.PI * 2d) { }
            // The weight peaks at 1 on the mean direction. At 60° off with the 30° spread above it
            // is 0.866^12.6 ≈ 0.16.
            return global::System.Math.Pow(global::System.Math.Max(global::System.Math.Cos(0.5 * angle), 0d), 2d * exponent);
        }
        double SpreadingDistribution(int componentIndex, int directionIndex) {
            // Divides one bin's weight by the sum over all bins, and recomputes every bin on each
            // call. If every weight is zero, the result is NaN.
            return 1d / global::System.Linq.Enumerable.Sum(global::System.Linq.Enumerable.Range(0, this.Directions.Length), direction => EvaluateSpreading(componentIndex, direction)) * EvaluateSpreading(componentIndex, directionIndex);
        }
        public double Sample(int componentIndex, int directionIndex) {
            // Dividing by the bin width turns the share into density per degree, which
            // BuildComponent multiplies back by the width.
            return _spectrum.Components[componentIndex].SpectralDensity_M2pHz * SpreadingDistribution(componentIndex, directionIndex) / DirectionWidths[directionIndex];
        }
    }
}
