/*
 * Turns a window of sea surface elevation samples, with east and north displacements, into one
 * wave parameter record. TryDetectInterval fixes the sample period, either from configuration or
 * from the timestamps. Emit then checks the data portion and skewness, computes statistics from
 * zero up-crossings and, when gaps are short enough to infill, builds a rebinned frequency
 * spectrum. The spectrum gets directional terms when both horizontal series can also be filled.
 * Each status update replaces a delegate in Status and raises ProcessingCompleted, so subscribers
 * reading Current see the new state, while counters registered by Attach are notified at each
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Icon.Elements;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using System.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace Pipeline
{
    public class SeriesProcessor : App.Recording.SampledAggregator<SeaSurfaceElevationValue, StandardWaveParameters>, App.Recording.IEventSource<SeriesProcessor.StatusCallbacks>
    {
        private readonly WaveProcessingConfiguration configuration;

        public SeriesProcessor(WaveProcessingConfiguration configuration)
        {
            this.configuration = configuration;
            // Status starts with placeholder callbacks so Current returns a populated object
            // before any window has been processed; the data portion status starts out showing the
            // configured minimum.
            Status = new StatusCallbacks() { SkewnessStatus = () => StatusValues.SkewnessCriteriaUnknown, DataPortionStatus = () => StatusValues.SufficientDataRequired(configuration.MinDataPortion), GapsStatus = () => StatusValues.GapsUnknown, DataFrequencyStatus = () => StatusValues.DataFrequencyUnknown };
        }

        protected override TimeSpan Interval { get { return TimeSpan.FromSeconds(configuration.OutputInterval_Seconds); } }
        protected override TimeSpan Retention { get { return TimeSpan.FromMinutes(configuration.ProcessingPeriod_Minutes); } }

        protected override bool ShouldEmit => configuration.SkipBufferedOutput;


        protected override bool TryDetectInterval(IEnumerable<Point<SeaSurfaceElevationValue>> points, out TimeSpan dataPeriod)
        {
            dataPeriod = TimeSpan.Zero;
            if (configuration.InputDataFrequency_Hz.HasValue)
            {
                // A configured frequency skips detection: one second's ticks divided by the
                // frequency, truncated to whole ticks, so 2 Hz gives 5,000,000 ticks, or 0.5 s.
                dataPeriod = TimeSpan.FromTicks((long)(TimeSpan.FromSeconds(1).Ticks / configuration.InputDataFrequency_Hz.Value));
                Status.DataFrequencyStatus = () => StatusValues.DataFrequencyConfigured(configuration.InputDataFrequency_Hz.Value);
                OnProcessingCompleted(this, EventArgs.Empty);
                return true;
            }

            // Collects the spacing between consecutive timestamps in seconds, so n points give n −
            // 1 intervals.
            var intervals = new List<double>();
            Point<SeaSurfaceElevationValue> lastPoint = null;
            foreach (var p in points)
            {
                if (lastPoint != null) intervals.Add((p.Timestamp - lastPoint.Timestamp).TotalSeconds);
                lastPoint = p;
            }

            // Fewer than 50 intervals, that is fewer than 51 points, is too few to estimate a
            // rate.
            if (intervals.Count < 50)
            {
                DataFrequencyNotIdentified?.Notify(1);
                Status.DataFrequencyStatus = () => StatusValues.DataFrequencyTooFewValues;
                OnProcessingCompleted(this, EventArgs.Empty);
                return false;
            }

            // After sorting, the interval at the 80% position is taken as typical; with 100
            // intervals that is index 80, and an interval of 0.2 s there gives 5 Hz. A zero
            // interval at that index gives an infinite frequency, which matches no band and falls
            // to the unsupported branch.
            intervals.Sort();
            var dataFrequency = 1 / intervals[(int)(intervals.Count * 0.8)];
            // Each band maps to a fixed sample period; the bands do not touch, so a rate such as
            // 0.7 Hz or 3.0 Hz falls between them and is reported as unsupported.
            if (dataFrequency >= 9.5 && dataFrequency < 11.5)
                dataPeriod = TimeSpan.FromSeconds(0.1);
            else if (dataFrequency >= 4.5 && dataFrequency < 5.5)
                dataPeriod = TimeSpan.FromSeconds(0.2);
            else if (dataFrequency >= 3.5 && dataFrequency < 4.5)
                dataPeriod = TimeSpan.FromSeconds(0.25);
            else if (dataFrequency >= 2.2 && dataFrequency < 2.8)
                dataPeriod = TimeSpan.FromTicks(3906250);
            else if (dataFrequency >= 1.5 && dataFrequency < 2.2)
                dataPeriod = TimeSpan.FromSeconds(0.5);
            else if (dataFrequency >= 1.1 && dataFrequency < 1.5)
                dataPeriod = TimeSpan.FromTicks(7812500);
            else if (dataFrequency >= 0.9 && dataFrequency < 1.1)
                dataPeriod = TimeSpan.FromSeconds(1);
            else if (dataFrequency > 0.4 && dataFrequency < 0.6)
                dataPeriod = TimeSpan.FromSeconds(2);
            else
            {
                DataFrequencyNotIdentified?.Notify(1);
                Status.DataFrequencyStatus = () => StatusValues.DataFrequencyUnsupported(dataFrequency);
                OnProcessingCompleted(this, EventArgs.Empty);
                return false;
            }

            // An out parameter cannot be captured by a lambda, so the period is copied into a
            // local first.
            var sampleInterval = dataPeriod;
            Status.DataFrequencyStatus = () => StatusValues.DataFrequencyDetected(dataFrequency, sampleInterval);
            OnProcessingCompleted(this, EventArgs.Empty);

            return true;
        }

        // output quality control eligible and process into a new spectrum packet
        protected override void Emit(DateTimeOffset outputPeriodStart, TimeSpan dataPeriod, Point<SeaSurfaceElevationValue>[] points, LinkedList<Point<StandardWaveParameters>> filteredPoints)
        {
            // Counted for every window, including those rejected below.
            WindowsProcessed?.Notify(1);

            // Missing points become NaN, so indexes in all three series stay aligned with sample
            // time.
            var preFilterSSE = Array.ConvertAll(points, p => p?.Value.SurfaceElevation_m ?? double.NaN);
            var preFilterEast = Array.ConvertAll(points, p => p?.Value.East ?? double.NaN);
            var preFilterNorth = Array.ConvertAll(points, p => p?.Value.North ?? double.NaN);

            // This is a lazy query over preFilterSSE and is re-evaluated on each use, so values
            // read after TideFilter changes the array in place are detrended, while those read
            // before it are raw.
            var sseWithoutSkips = preFilterSSE.Where(v => !double.IsNaN(v));
            var countSSE = sseWithoutSkips.Count();
            // Duration covers all slots, missing ones included; for example 2048 slots at 0.5 s
            // give 1024 s.
            var result = new StandardWaveParameters() { Duration_s = points.Length * dataPeriod.TotalSeconds };

            // For example 1800 valid values out of 2048 give 0.879. An empty window gives 0/0,
            // which is NaN, and NaN fails the comparison, so it counts as insufficient.
            var dataPortion = (double)countSSE / points.Length;
            var dataPortionSufficient = dataPortion >= configuration.MinDataPortion;
            Status.DataPortionStatus = () =>
                StatusValues.SufficientDataNow(dataPortionSufficient, $"{dataPortion * 100:N}% valid values, {(1 - dataPortion) * 100:N}% missing");
            OnProcessingCompleted(this, EventArgs.Empty);

            // Skewness is computed before the portion check, so its status reflects every window,
            // even one rejected for too little data.
            var skewness = Skewness(sseWithoutSkips);
            var skewnessCriteria = skewness >= configuration.MinSkewness && skewness <= configuration.MaxSkewness;
            Status.SkewnessStatus = () => StatusValues.SkewnessCriteria(skewnessCriteria);
            OnProcessingCompleted(this, EventArgs.Empty);

            // Too little data takes precedence over skewness. With OutputBlankRecords set, a
            // record carrying only Duration_s, plus whatever Augment adds, is still appended.
            if (!dataPortionSufficient)
            {
                DataSufficiencyCriteriaNotMet?.Notify(1);
                if (!configuration.OutputBlankRecords) return;
            }
            else if (!skewnessCriteria)
            {
                QualityControlCriteriaNotMet?.Notify(1);
                if (!configuration.OutputBlankRecords) return;
            }
            else
            {
                // Mean and maximum are taken from the raw values, before any tide filtering.
                result.SSE_Mean_m = sseWithoutSkips.Average();
                result.SSE_Max_m = sseWithoutSkips.Max();

                if (configuration.EnableTideFilter) 
                    TideFilter(preFilterSSE);
                
                // Root mean square times four, taken about zero rather than the mean, so it uses
                // detrended values only when the tide filter ran; samples of +1 and −1 give 4.
                result.H4rms_m = 4 * Math.Sqrt(sseWithoutSkips.Sum(v => Math.Pow(v, 2)) / countSSE);
                result.Skewness = skewness;

                // FindCrests receives the array with NaNs still in place and handles them itself;
                // gap filling happens only afterwards.
                var crests = FindCrests(dataPeriod, preFilterSSE).ToList();
                if (crests.Count > 0)
                {
                    result.Tz_s = crests.Average(c => c.Period);
                    result.Hmax_m = crests.Max(c => c.Height);
                    result.Hcrest_m = crests.Max(c => c.Crest);
                }

                // SpectrumGapsAreFilled overwrites NaNs in place. Only the elevation call reports
                // status; a horizontal series that fails only turns off directional output.
                if (SpectrumGapsAreFilled(dataPeriod, preFilterSSE, true))
                {
                    var prefilterHorizontalElevationsFilled = SpectrumGapsAreFilled(dataPeriod, preFilterEast, false) && SpectrumGapsAreFilled(dataPeriod, preFilterNorth, false);
                    var gapFilledSeaSurfaceElevations = new SeaSurfaceElevationValue[points.Length];

                    for (int i = 0; i < gapFilledSeaSurfaceElevations.Length; i++)
                        gapFilledSeaSurfaceElevations[i] = new SeaSurfaceElevationValue()
                        {
                            SurfaceElevation_m = preFilterSSE[i],
                            East = preFilterEast[i],
                            North = preFilterNorth[i]
                        };

                    result.Spectrum = ToSpectrum(dataPeriod, gapFilledSeaSurfaceElevations, prefilterHorizontalElevationsFilled);
                    result.ApplyDefaults();

                }
                else
                {
                    NonSpectralRecords?.Notify(1);
                }
            }

            // Every point that has an Augment delegate may add to the record, blank records
            // included.
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i]?.Value?.Augment != null)
                    points[i].Value.Augment(result);
            }

            // The record is stamped with the start of the output period.
            filteredPoints.AddLast(new Point<StandardWaveParameters>(outputPeriodStart, result));

        }

        /// <summary>
        /// Population skewness from power sums: the numerator expands to n²Σx³ − 3nΣxΣx² + 2(Σx)³
        /// over (nΣx² − (Σx)²)^1.5. The inputs need not be centred. For 0, 0, 3 this gives 54 /
        /// 18^1.5 ≈ 0.707. Constant or empty input gives 0/0, which is NaN, so the caller's range
        /// check fails. The sequence is enumerated four times.
        /// </summary>
        private double Skewness(IEnumerable<double> normalizedData)
        {
            var count = normalizedData.Count();

            double sum = normalizedData.Sum();
            double sumOfSquares = normalizedData.Sum(d => d * d);

            return ((normalizedData.Sum(d => (d * d * d)) * count * count) - (3 * sum * ((count * sumOfSquares) - (sum * sum))) - (sum * sum * sum)) / Math.Pow((count * sumOfSquares) - (sum * sum), 1.5);
        }


        private void TideFilter(double[] data)
        {
            // least squares polynomial of second order 
            // https://en.wikipedia.org/wiki/Polynomial_regression#Matrix_form_and_calculation_of_estimates

            var sums = new double[5] { 0, 0, 0, 0, 0 };
            // Using the index i as x, sums[j] accumulates Σi^j and sumsWithY[j] accumulates Σi^j·y
            // for j from 0 to 4. NaN samples are left out, and only the first three entries of
            // sumsWithY are used.
            var sumsWithY = new double[5] { 0, 0, 0, 0, 0 };

            for (int i = 0; i < data.Length; i++)
            {
                if (double.IsNaN(data[i])) continue;
                for (int j = 0; j < 5; j++)
                {
                    var term = Math.Pow(i, j);
                    sums[j] += term;
                    sumsWithY[j] += term * data[i];
                }
            }

            var n = sums[0];
            var sumX = sums[1];
            var sumX2 = sums[2];
            var sumX3 = sums[3];
            var sumX4 = sums[4];

            var sumXY = sumsWithY[1];
            var sumX2Y = sumsWithY[2];
            var sumY = sumsWithY[0];

            // Cramer's rule on the 3×3 normal equations: det is their determinant, a the quadratic
            // coefficient, b the linear one and f the constant.
            var det = n * sumX2 * sumX4 - sumX * sumX * sumX4 - sumX3 * sumX3 * n + 2 * sumX * sumX2 * sumX3 - sumX2 * sumX2 * sumX2;
            var a = (sumY * sumX * sumX3 - sumXY * n * sumX3 - sumY * sumX2 * sumX2 + sumXY * sumX * sumX2 + sumX2Y * n * sumX2 - sumX2Y * sumX * sumX) / det;
            var b = (sumXY * n * sumX4 - sumY * sumX * sumX4 + sumY * sumX2 * sumX3 - sumX2Y * n * sumX3 - sumXY * sumX2 * sumX2 + sumX2Y * sumX * sumX2) / det;
            var f = (sumY * sumX2 * sumX4 - sumXY * sumX * sumX4 - sumY * sumX3 * sumX3 + sumXY * sumX2 * sumX3 + sumX2Y * sumX * sumX3 - sumX2Y * sumX2 * sumX2) / det;

            // Only valid samples are detrended, so NaNs survive for gap handling. For the values
            // 1, 2, 5 the fit is i² + 1 and the residuals are all zero.
            for (int i = 0; i < data.Length; i++)
            {
                if (double.IsNaN(data[i])) continue;
                var estimatedValue = a * i * i + b * i + f;
                data[i] -= estimatedValue;
            }
        }

        /// <summary>
        /// Fills interior gaps by linear interpolation and extrapolates both ends along the slope
        /// of the nearest two values. It returns false when any gap, counted as interval × index
        /// distance, exceeds the configured maximum. Interior gaps are filled as they are passed,
        /// so a false result can leave the array partly filled.
        /// </summary>
        private bool SpectrumGapsAreFilled(TimeSpan interval, double[] data, bool reportStatus)
        {
            var firstValidIndex = -1;
            var lastValidIndex = -1;
            for (int i = 0; i < data.Length; i++)
            {
                if (double.IsNaN(data[i])) continue;
                if (firstValidIndex == -1) firstValidIndex = i;
                // For the first valid sample, lastValidIndex is still −1, so the leading gap is
                // counted too. For example, at 0.5 s with the first value at index 3, the gap is
                // 0.5 × 4 = 2 s.
                var gapLength = interval.TotalSeconds * (i - lastValidIndex);

                if (gapLength > configuration.SpectralMaxInfillGap_Seconds)
                {
                    if (reportStatus)
                    {
                        Status.GapsStatus = () => StatusValues.GapLongerThanMax(gapLength, configuration.SpectralMaxInfillGap_Seconds);
                        OnProcessingCompleted(this, EventArgs.Empty);
                    }
                    return false;
                }

                if (lastValidIndex != -1)
                {
                    for (int j = lastValidIndex + 1; j < i; j++)
                    {
                        // Straight-line interpolation between the two valid neighbours; 1 at index
                        // 10 and 3 at index 12 put 2 at index 11.
                        data[j] = data[lastValidIndex] + (data[i] - data[lastValidIndex]) * (j - lastValidIndex) / (i - lastValidIndex);
                    }
                }
                lastValidIndex = i;
            }

            if (firstValidIndex == -1)
            {
                if (reportStatus)
                {
                    Status.GapsStatus = () => StatusValues.InputDataNoValues;
                    OnProcessingCompleted(this, EventArgs.Empty);
                }
                return false;
            }

            // A single valid value gives no slope to extrapolate from; it passes only when the
            // whole array is that one element.
            if (firstValidIndex == lastValidIndex && (firstValidIndex != 0 || lastValidIndex != data.Length - 1))
            {
                if (reportStatus)
                {
                    Status.GapsStatus = () => StatusValues.InputDataInsufficient;
                    OnProcessingCompleted(this, EventArgs.Empty);
                }
                return false;
            }

            // Measured like the leading gap, one step beyond the last value; with 0.5 s and the
            // last value at 2045 of 2048, this gives 1.5 s.
            var endGapLength = interval.TotalSeconds * (data.Length - lastValidIndex);

            if (endGapLength > configuration.SpectralMaxInfillGap_Seconds)
            {
                if (reportStatus)
                {
                    Status.GapsStatus = () => StatusValues.GapLongerThanMax(endGapLength, configuration.SpectralMaxInfillGap_Seconds);
                    OnProcessingCompleted(this, EventArgs.Empty);
                }
                return false;
            }

            for (int j = 0; j < firstValidIndex; j++)
            {
                // This extends the slope between the first two values backward to the start. Index
                // firstValidIndex + 1 is valid here because interior gaps are already filled.
                data[j] = data[firstValidIndex] - (firstValidIndex - j) * (data[firstValidIndex + 1] - data[firstValidIndex]);
            }

            for (int i = lastValidIndex + 1; i < data.Length; i++)
            {
                // Extends the slope between the last two values forward to the end.
                data[i] = data[lastValidIndex] + (i - lastValidIndex) * (data[lastValidIndex] - data[lastValidIndex - 1]);
            }

            if (reportStatus)
            {
                Status.GapsStatus = () => StatusValues.NoGaps;
                OnProcessingCompleted(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Tapers both ends of the series in place and returns raw energy over tapered energy,
        /// using real parts only. CrossSpectrum multiplies by this ratio to restore the power the
        /// taper removed. A portion of zero leaves the data unchanged.
        /// </summary>
        private double Window(Complex[] data)
        {
            var rawEnergy = data.Sum(d => d.Real * d.Real);
            // The length is fractional; 0.1 × 2048 = 204.8 tapers indexes 0 to 204 at each end.
            var taperLength = configuration.WindowFunctionPortion * data.Length;

            for (int i = 0; i < taperLength; i++)
            {
                // The factor rises from 0 at i = 0 and would reach 1 at i = taperLength.
                var component = (1 - Math.Cos(i * Math.PI / 2 / taperLength));
                data[i] *= component;
                data[data.Length - 1 - i] *= component;
            }

            var windowedEnergy = data.Sum(d => d.Real * d.Real);
            return rawEnergy / windowedEnergy;
        }

        private WaveSpectrum ToSpectrum(TimeSpan interval, SeaSurfaceElevationValue[] data, bool directionalSpectrum)
        {
            // This is the FFT bin spacing 1 / (N·dt). For example, with dt = 0.5 s and N = 2048 it
            // is 1/1024 Hz.
            var binSpacing = 1 / interval.TotalSeconds / data.Length;

            // Element i of each rebinned spectrum belongs to frequency (i + 1) ×
            // SpectrumBinWidth_Hz, matching where NarrowSpectrum places its first bin centre.
            var sseSpectrum = NarrowSpectrum(CrossSpectrum(data, v => v.SurfaceElevation_m, v => v.SurfaceElevation_m, SpectrumKind.CoSpectrum), binSpacing);


            double[] eastEastSpectrum, northNorthSpectrum, eastNorthSpectrum, eastSSESpectrum, northSSESpectrum;
            if (directionalSpectrum)
            {
                eastEastSpectrum = NarrowSpectrum(CrossSpectrum(data, v => v.East, v => v.East, SpectrumKind.CoSpectrum), binSpacing);
                northNorthSpectrum = NarrowSpectrum(CrossSpectrum(data, v => v.North, v => v.North, SpectrumKind.CoSpectrum), binSpacing);
                eastNorthSpectrum = NarrowSpectrum(CrossSpectrum(data, v => v.East, v => v.North, SpectrumKind.CoSpectrum), binSpacing);
                eastSSESpectrum = NarrowSpectrum(CrossSpectrum(data, v => v.SurfaceElevation_m, v => v.East, SpectrumKind.QuadSpectrum), binSpacing);
                northSSESpectrum = NarrowSpectrum(CrossSpectrum(data, v => v.SurfaceElevation_m, v => v.North, SpectrumKind.QuadSpectrum), binSpacing);
            }
            else
            {
                eastEastSpectrum = null;
                northNorthSpectrum = null;
                eastNorthSpectrum = null;
                eastSSESpectrum = null;
                northSSESpectrum = null;
            }

            var spectrum = new WaveSpectrum() { Components = new List<WaveSpectrumComponent>() };
            for (int i = 0; i < sseSpectrum.Length; i++)
            {
                var frequency = (i + 1) * configuration.SpectrumBinWidth_Hz;
                var rawDensity = sseSpectrum[i];
                // NarrowSpectrum returns energy per bin, so dividing by the bin width gives a
                // density.
                var density = rawDensity / configuration.SpectrumBinWidth_Hz;

                var component = new WaveSpectrumComponent()
                {
                    CentralFrequency_Hz = frequency,
                    Width_Hz = configuration.SpectrumBinWidth_Hz,
                    SpectralDensity_M2pHz = density
                };

                if (directionalSpectrum)
                {
                    // ShapeFactor compares horizontal to vertical energy. The first-order
                    // coefficients come from the quadrature spectra and the second-order ones from
                    // the horizontal co-spectra, each normalised by the elevation energy.
                    component.ShapeFactor = Math.Sqrt((eastEastSpectrum[i] + northNorthSpectrum[i]) / rawDensity);
                    component.FourierCosine1 = eastSSESpectrum[i] / (component.ShapeFactor * rawDensity);
                    component.FourierSine1 = northSSESpectrum[i] / (component.ShapeFactor * rawDensity);
                    component.FourierCosine2 = (eastEastSpectrum[i] - northNorthSpectrum[i]) / (component.ShapeFactor * component.ShapeFactor * rawDensity);
                    component.FourierSine2 = 2 * eastNorthSpectrum[i] / (component.ShapeFactor * component.ShapeFactor * rawDensity);

                    var minusA1 = -component.FourierCosine1.Value;
                    var minusB1 = -component.FourierSine1.Value;
                    // Atan2 of the negated coefficients gives the direction; adding 360 and taking
                    // the remainder maps it into 0 to 360, so −90° becomes 270°.
                    var angle = Math.Atan2(minusA1, minusB1);
                    component.FirstMoment = Math.Sqrt(component.FourierCosine1.Value * component.FourierCosine1.Value + component.FourierSine1.Value * component.FourierSine1.Value);
                    component.SecondMoment = component.FourierCosine2 * Math.Cos(2 * angle) + component.FourierSine2 * Math.Sin(2 * angle);
                    component.FirstNormalizedMoment = component.FourierSine1 * Math.Cos(angle) - component.FourierCosine1 * Math.Sin(angle);
                    component.SecondNormalizedMoment = -component.FourierCosine2 * Math.Sin(2 * angle) + component.FourierSine2 * Math.Cos(2 * angle);
                    component.DirectionFrom_deg = (angle * 180 / Math.PI + 360) % 360;

                    component.DeriveMissingParameters();
                }

                spectrum.Components.Add(component);
            }
            return spectrum;
        }

        /// <summary>
        /// Rebins FFT bins into the configured bins by overlap. FFT bin i spans (i ± 0.5) ×
        /// binSpacing, and its energy is spread evenly across that span. Each output bin of width W
        /// centred at currentFrequency sums the overlapping share. With binSpacing 1/1024 Hz and W
        /// = 0.01 Hz, the first bin covers 0.005 to 0.015 Hz, about 10.24 FFT bins. The loop stops
        /// once a bin's lower edge passes the top FFT bin or its centre exceeds the maximum
        /// frequency.
        /// </summary>
        private double[] NarrowSpectrum(double[] spectrum, double binSpacing)
        {
            var result = new List<double>();

            for (double currentFrequency = configuration.SpectrumBinWidth_Hz; currentFrequency - 0.5 * configuration.SpectrumBinWidth_Hz < binSpacing * (spectrum.Length - 0.5) && currentFrequency <= configuration.SpectrumMaxFrequency_Hz; currentFrequency += configuration.SpectrumBinWidth_Hz)
            {
                var value = 0.0;
                for (int i = 0; i < spectrum.Length; i++)
                {
                    var leftBound = binSpacing * (i - 0.5);
                    var rightBound = binSpacing * (i + 0.5);

                    value += spectrum[i] / binSpacing * Math.Max(0, Math.Min(currentFrequency + 0.5 * configuration.SpectrumBinWidth_Hz, rightBound) - Math.Max(currentFrequency - 0.5 * configuration.SpectrumBinWidth_Hz, leftBound));
                }
                result.Add(value);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Each series is copied to complex values, tapered and transformed; the Matlab option
        /// leaves the forward transform unscaled, hence the division by N². The co-spectrum is the
        /// real part of X1·conj(X2) and the quad-spectrum its imaginary part, so the argument order
        /// sets the quad sign.
        /// </summary>
        private double[] CrossSpectrum(SeaSurfaceElevationValue[] data, Func<SeaSurfaceElevationValue, double> function1, Func<SeaSurfaceElevationValue, double> function2, SpectrumKind kind)
        {
            var in1 = Array.ConvertAll(data, new Converter<SeaSurfaceElevationValue, Complex>((v) => function1(v)));
            var window = Window(in1);
            Fourier.Forward(in1, FourierOptions.Matlab);
            var in2 = Array.ConvertAll(data, new Converter<SeaSurfaceElevationValue, Complex>((v) => function2(v)));
            var window2 = Window(in2);
            Fourier.Forward(in2, FourierOptions.Matlab);

            var squaredLength = (double)data.Length * data.Length;
            // A one-sided spectrum: N = 2048 gives 1025 bins, 0 to N/2.
            var spectrum = new double[(data.Length / 2) + 1];
            for (int i = 0; i < (data.Length / 2) + 1; i++)
            {
                switch (kind)
                {
                    case SpectrumKind.CoSpectrum:
                        spectrum[i] = (in1[i].Real * in2[i].Real + in1[i].Imaginary * in2[i].Imaginary) / squaredLength;
                        break;
                    case SpectrumKind.QuadSpectrum:
                        spectrum[i] = (in1[i].Imaginary * in2[i].Real - in1[i].Real * in2[i].Imaginary) / squaredLength;
                        break;
                }

                // Interior bins are doubled to fold in their negative-frequency mirror; DC, and
                // for even N the Nyquist bin, have no mirror.
                if (i != 0)
                {
                    if (data.Length % 2 != 0 || i != data.Length / 2)
                        spectrum[i] *= 2;
                }
                spectrum[i] *= Math.Sqrt(window * window2);

            }

            return spectrum;
        }

        /// <summary>
        /// Zero up-crossing analysis: a wave runs from one upward crossing to the next. It is
        /// yielded when the second crossing is found, with crest and trough taken since the first.
        /// Time advances for every slot, NaNs included.
        /// </summary>
        private IEnumerable<WaveSample> FindCrests(TimeSpan interval, double[] samples)
        {
            var first = true;
            var previousValue = 0.0;
            var previousTime = 0.0;
            var crossingFound = false;
            var lastCrossing = 0.0;
            var maximum = 0.0;
            var minimum = 0.0;
            var time = 0.0;

            foreach (var value in samples)
            {
                if (!double.IsNaN(value))
                {
                    // A gap longer than the limit discards the wave in progress, so no wave spans
                    // it; that sample is not tested as a crossing.
                    if (!first && time - previousTime > configuration.DeterministicMaxInfillGap_Seconds)
                    {
                        crossingFound = false;
                    }
                    else if (!first && previousValue < 0 && value >= 0)
                    {
                        // Linear interpolation of the zero time; −0.2 at 3.0 s and 0.6 at 3.5 s
                        // give 3.0 + 0.5 × 0.2 / 0.8 = 3.125 s.
                        var crossing = previousTime + (time - previousTime) * (0 - previousValue) / (value - previousValue);
                        if (crossingFound)
                            yield return new WaveSample() { Crest = maximum, Height = maximum - minimum, Period = crossing - lastCrossing };

                        crossingFound = true;
                        lastCrossing = crossing;
                        // Extremes restart from the first non-negative value of the new wave.
                        maximum = value;
                        minimum = value;
                    }

                    maximum = Math.Max(maximum, value);
                    minimum = Math.Min(minimum, value);
                    first = false;
                    previousTime = time;
                    previousValue = value;
                }
                time += interval.TotalSeconds;
            }
        }

        public event EventHandler ProcessingCompleted;

        protected void OnProcessingCompleted(object sender, EventArgs args)
        {
            ProcessingCompleted?.Invoke(sender, args);
        }

        private StatusCallbacks status;
        public StatusCallbacks Status { get => status; private set => status = value; }

        /// <summary>
        /// Returns the same live object whose delegates are replaced as processing runs, so a
        /// subscriber sees the latest state when it calls them.
        /// </summary>
        public StatusCallbacks Current => Status;
        public void Subscribe(EventHandler handler) => ProcessingCompleted += handler;
        public void Unsubscribe(EventHandler handler) => ProcessingCompleted -= handler;

        /// <summary>
        /// These stay null until Attach runs; the null-conditional Notify calls then do nothing.
        /// </summary>
        private App.Recording.INotifier WindowsProcessed, DataFrequencyNotIdentified, DataSufficiencyCriteriaNotMet, QualityControlCriteriaNotMet, NonSpectralRecords;

        /// <summary>
        /// Registers the processing counters; the rule flags a nonzero count, except for the
        /// processed windows, which are flagged at zero.
        /// </summary>
        public void Attach(App.Recording.SourceRegistry registry, string name)
        {
            WindowsProcessed = registry.Register(name, "Processing", "Windows processed", v => v == 0);
            DataFrequencyNotIdentified = registry.Register(name, "Processing", "Data frequency not identified", v => v != 0);
            DataSufficiencyCriteriaNotMet = registry.Register(name, "Processing", "Data portion too low", v => v != 0);
            QualityControlCriteriaNotMet = registry.Register(name, "Processing", "Skewness out of range", v => v != 0);
            NonSpectralRecords = registry.Register(name, "Processing", "Gaps too long for a spectrum", v => v != 0);
        }



        /// <summary>
        /// One wave from FindCrests: the highest value, the maximum minus the minimum, and the time
        /// between up-crossings.
        /// </summary>
        private class WaveSample
        {
            public double Crest { get; set; }
            public double Height { get; set; }
            public double Period { get; set; }
        }

        /// <summary>
        /// Each status is a delegate, so its value is built when read; updates replace the whole
        /// delegate with a closure over the values just computed.
        /// </summary>
        public class StatusCallbacks
        {
            public Func<StatusValue> SkewnessStatus { get; set; }
            public Func<StatusValue> DataPortionStatus { get; set; }
            public Func<StatusValue> GapsStatus { get; set; }
            public Func<StatusValue> DataFrequencyStatus { get; set; }
        }

        private enum SpectrumKind
        {
            CoSpectrum = 0,
            QuadSpectrum = 1,
        }

    }
}
