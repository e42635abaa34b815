using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using DirectionalSpectra;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using Icon.Elements.Waves.MotionCorrection;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers;
using Pipeline;
using Xunit;
using Offset = Icon.Elements.Waves.WaveMotionCorrectionService.Conf.Offset;

namespace RawWaveHost.Tests
{
    /// <summary>
    /// Feeds a synthetic 21-minute sine wave through the wave processing and motion compensation
    /// and checks the resulting parameters and statuses.
    /// </summary>
    public class ProcessingTests
    {
        private static readonly DateTimeOffset Start = new DateTimeOffset(2025, 6, 1, 0, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// 21 minutes of a sine wave of height 2 m and period 10 s (East/North moving as a wave
        /// from fromDeg) plus tide, at dt seconds, with the samples from gapStart for gapSeconds
        /// left out; returns the parameter records and the processor.
        /// </summary>
        private static (List<StandardWaveParameters> records, SeriesProcessor processor) Process(WaveProcessingConfiguration configuration, double dt = 0.5, double gapStart = 0, double gapSeconds = 0, Func<double, double> tide = null, double fromDeg = 90)
        {
            // Only points of type Off are kept as records. Completion propagates to the sink, so
            // waiting on the sink also waits for everything the processor sent.
            var processor = new SeriesProcessor(configuration);
            var records = new List<StandardWaveParameters>();
            var sink = new ActionBlock<Point<StandardWaveParameters>>(p => { if (p.Type == Switch.Off) records.Add(p.Value); });
            processor.Output.LinkTo(sink, new DataflowLinkOptions { PropagateCompletion = true });
            var from = fromDeg * Math.PI / 180;
            // The end is inclusive: with dt = 0.5 this gives samples 0 to 2520, covering 0 to 1260
            // s.
            for (int i = 0; i * dt <= 21 * 60; i++)
            {
                var t = i * dt;
                // Leaves out samples in [gapStart, gapStart + gapSeconds). A zero length leaves
                // nothing out.
                if (t >= gapStart && t < gapStart + gapSeconds) continue;
                // Period 10 s, amplitude 1 m, so the trough-to-crest height is 2 m.
                var phase = 2 * Math.PI * t / 10;
                processor.Output.SendAsync(new Point<SeaSurfaceElevationValue>(Start.AddSeconds(t), new SeaSurfaceElevationValue
                {
                    SurfaceElevation_m = Math.Sin(phase) + (tide?.Invoke(t) ?? 0),
                    East = Math.Cos(phase) * Math.Sin(from),
                    North = Math.Cos(phase) * Math.Cos(from)
                })).Wait();
            }
            processor.Output.Complete();
            sink.Completion.Wait();
            return (records, processor);
        }

        [Fact]
        public void SineWave_GivesHeightPeriodAndDirection()
        {
            var (records, processor) = Process(new WaveProcessingConfiguration(), fromDeg: 225);
            var last = records.Last();
            Assert.StartsWith("100.00% valid values", processor.Current.DataPortionStatus().Value);
            // A sine of height H has Hm0 = 4·sqrt(H²/8) = 2.83 m for H = 2 m.
            Assert.Equal(2 * Math.Sqrt(2), last.H4rm0_m.Value, 2);
            Assert.Equal(10, last.Tp_s.Value, 1);
            // Crest to trough of a unit sine is 2 m. Its zero crossings are 10 s apart.
            Assert.Equal(2, last.Hmax_m.Value, 2);
            Assert.Equal(10, last.Tz_s.Value, 2);
            Assert.Equal(225, last.PeakDir_deg.Value, 1);
            // A single direction gives nearly zero spread.
            Assert.True(last.PeakSpread_deg < 1);
        }

        /// <summary>
        /// Each row fails exactly one quality-control rule. status picks which callback's status is
        /// checked. The gap always starts at 120 s.
        /// </summary>
        [Theory]
        [InlineData(0.5, 180, -1, false, "rate", false)] // 15% missing: below the 90% data portion
        [InlineData(0.5, 0, 0.5, false, "init", false)] // skewness 0 below MinSkewness
        [InlineData(0.5, 0, 0.5, true, "init", true)] // the same, with blank records
        [InlineData(1 / 3.0, 0, -1, false, "skip", false)] // 3 Hz is no supported rate
        public void QualityControl_FailingRule_SetsStatusAndHoldsRecord(double dt, double gapSeconds, double minSkewness, bool blank, string status, bool blankRecord)
        {
            var configuration = new WaveProcessingConfiguration { MinSkewness = minSkewness, OutputBlankRecords = blank };
            var (records, processor) = Process(configuration, dt, 120, gapSeconds);
            var callbacks = processor.Current;
            var value = (status == "rate" ? callbacks.DataPortionStatus : status == "init" ? callbacks.SkewnessStatus : callbacks.DataFrequencyStatus)();
            Assert.Equal(Stage.Suspended, value.Level);
            if (blankRecord)
                Assert.True(records.Last().Duration_s == 1200 && records.Last().H4rm0_m == null);
            else
                Assert.Empty(records);
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(10, false)] // longer than SpectralMaxInfillGap_Seconds
        public void GapInfill_FillsShortGapsOnly(double gapSeconds, bool spectrum)
        {
            // The gap sits in the middle of the series, at 600 s.
            var (records, processor) = Process(new WaveProcessingConfiguration(), gapStart: 600, gapSeconds: gapSeconds);
            Assert.Equal(spectrum, records.Last().H4rm0_m.HasValue);
            Assert.Equal(spectrum ? Stage.Active : Stage.Suspended, processor.Current.GapsStatus().Level);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TideFilter_RemovesTheTrendBeforeHeights(bool enabled)
        {
            // The tide rises from 1 m to 1 + 1260/1000 = 2.26 m, about 1.63 m on average. Without
            // the filter this trend adds to H4rms.
            var (records, _) = Process(new WaveProcessingConfiguration { EnableTideFilter = enabled }, tide: t => 1 + t / 1000);
            var last = records.Last();
            Assert.Equal(enabled, Math.Abs(last.H4rms_m.Value - 2 * Math.Sqrt(2)) < 0.05);
            Assert.True(last.SSE_Mean_m > 1.5); // taken before the filter
        }

        [Fact]
        public void SpikeFilter_ReplacesSpikeByGapAndLogsIt()
        {
            // The log directory does not exist yet, so the filter has to create it before writing.
            var log = Path.Combine(HostTests.TempDir(), "new", "spikes.log");
            var filter = new WaveSpikeFilter(new WaveSpikeFilterConfiguration { BufferSize = 5, Timeout_Seconds = 10, LowerLimit_m = -1, UpperLimit_m = 1, LogFile = log });
            var output = new List<Point<SeaSurfaceElevationValue>>();
            var sink = new ActionBlock<Point<SeaSurfaceElevationValue>>(p => output.Add(p));
            filter.Block.LinkTo(sink, new DataflowLinkOptions { PropagateCompletion = true });
            // Only 5.0 lies outside the limits −1 to 1, so only index 3 is replaced.
            var values = new[] { 0.1, 0.2, 0.1, 5.0, 0.2, -0.1 };
            for (int i = 0; i < values.Length; i++)
                filter.Block.SendAsync(new Point<SeaSurfaceElevationValue>(Start.AddSeconds(i), new SeaSurfaceElevationValue { SurfaceElevation_m = values[i] })).Wait();
            filter.Block.Complete();
            sink.Completion.Wait();
            Assert.Equal(new[] { Switch.Off, Switch.Off, Switch.Off, Switch.On, Switch.Off, Switch.Off }, output.Select(p => p.Type).ToArray());
            // The log holds exactly one line: the spike's round-trip timestamp followed by its
            // value.
            Assert.StartsWith(Start.AddSeconds(3).ToString("o") + ",5,", Assert.Single(File.ReadAllLines(log)));
        }

        private static string Nmea(string body) => "$" + body + "*" + NmeaSentence.ComputeChecksum("$" + body) + "\r\n";
        private static byte[] Bytes(string text) => text.Select(c => (byte)c).ToArray();
        /// <summary>
        /// Machine byte order.
        /// </summary>
        private static byte[] Int16(short v) => BitConverter.GetBytes(v);
        /// <summary>
        /// Reversed, so the float is big-endian on a little-endian machine.
        /// </summary>
        private static byte[] Float(double v) => Enumerable.Reverse(BitConverter.GetBytes((float)v)).ToArray();

        public static IEnumerable<object[]> MotionRecords()
        {
            // Each record holds heave 0.5 m, pitch 10° and roll 20° (PRDID has no heave).
            yield return new object[] { new ConfPRDIDNmeaDriver(), Bytes(Nmea("PRDID,10.00,20.00,100.0")), 0.0 };
            yield return new object[] { new ConfPSXNDriver(), Bytes(Nmea("PSXN,10,0,20.00,10.00,0.50")), 0.5 };
            yield return new object[] { new ConfPANZHRPNmeaDriver(), Bytes(Nmea("PASHR,120000.00,90.0,T,20.00,10.00,0.50,0.1,0.1,0.1,1,3")), 0.5 };
            yield return new object[] { new ConfPHTRHNmeaDriver(), Bytes(Nmea("PHTRH,10.00,M,20.00,T,0.50,U")), 0.5 };
            yield return new object[] { new ConfPSIMSNSNmeaDriver(), Bytes(Nmea("PSIMSNS,120000.00,,1,1,20.00,10.00,0.50,90.0")), 0.5 };
            yield return new object[] { new ConfPSMCCDriver(), Bytes(Nmea("PSMCC,20.00,10.00,0.50")), 0.5 };
            yield return new object[] { new ConfTSS1Driver(), Bytes(":00FFCA  0050F 2000  1000\r\n"), 0.5 };
            yield return new object[] { new ConfEMAttitudeDriver(), new byte[] { 0x00, 0x90 }.Concat(Int16(2000)).Concat(Int16(1000)).Concat(Int16(50)).Concat(Int16(9000)).ToArray(), 0.5 };
            // The MRU angles are given in radians: 20° and 10°.
            yield return new object[] { new ConfMRUDriver(), new byte[] { (byte)'q', 0x11, 0 }.Concat(Float(20 * Math.PI / 180)).Concat(Float(10 * Math.PI / 180)).Concat(Float(0)).Concat(Float(0.5)).Concat(new byte[] { 0 }).ToArray(), 0.5 };
        }

        /// <summary>
        /// The record arrives at 0 s and 1 s, a 1 m elevation at 0.5 s; returns the corrected
        /// elevations.
        /// </summary>
        private static List<double> Compensate(ConfMotionDriver driverConfiguration, byte[] record, RangeBounds bounds)
        {
            // With both sensors at the same point, no lever-arm term enters the correction.
            var origin = new Offset();
            var corrector = new WaveMotionCorrector(new MotionCorrectionConfiguration { MotionSensorPosition_m = origin, WaveSensorPosition_m = origin }, 0.9, 30);
            var driver = driverConfiguration.GetDriver();
            var filter = new PointFilter(bounds);
            // Motion flows driver → range filter → corrector. A record the filter drops leaves the
            // corrector with no motion.
            driver.Propagator.LinkTo(filter.Output);
            filter.Output.LinkTo(corrector.GetMotionBlock());
            var corrected = new List<double>();
            var sink = new ActionBlock<Point<SeaSurfaceElevationValue>>(p => { if (p.Type == Switch.Off) corrected.Add(p.Value.SurfaceElevation_m); });
            corrector.GetOutputBlock().LinkTo(sink, new DataflowLinkOptions { PropagateCompletion = true });
            // The elevation at 0.5 s lies between the two motion records, so the corrector has
            // motion on both sides of it. Single() in the tests expects exactly one corrected
            // value.
            driver.Propagator.SendAsync(new Point<FileEntry>(Start, new FileEntry { Content = record })).Wait();
            corrector.GetElevationBlock().SendAsync(new Point<SeaSurfaceElevationValue>(Start.AddSeconds(0.5), new SeaSurfaceElevationValue { SurfaceElevation_m = 1 })).Wait();
            driver.Propagator.SendAsync(new Point<FileEntry>(Start.AddSeconds(1), new FileEntry { Content = record })).Wait();
            driver.Propagator.Complete();
            // These links were made without PropagateCompletion, so completion is chained by hand.
            // The motion block completes only after the filter has drained.
            driver.Propagator.Completion.ContinueWith(_ => filter.Output.Complete());
            filter.Output.Completion.ContinueWith(_ => corrector.GetMotionBlock().Complete());
            corrector.GetElevationBlock().Complete();
            sink.Completion.Wait();
            return corrected;
        }

        [Theory]
        [MemberData(nameof(MotionRecords))]
        public void MotionDriver_CompensatesElevation(ConfMotionDriver driver, byte[] record, double heave)
        {
            // With both sensors at the origin the elevation is tilted by cos(pitch)·cos(roll) and
            // lifted by the heave.
            var expected = Math.Cos(10 * Math.PI / 180) * Math.Cos(20 * Math.PI / 180) + heave;
            Assert.Equal(expected, Compensate(driver, record, new RangeBounds()).Single(), 5);
        }

        [Fact]
        public void MotionCompensation_LoadsDriversFromXml()
        {
            // The element names select the driver types, and their order is kept in the list.
            var xml = "<ConfMotionCompensation><Driver><PSXN><Configuration><RollColumn>2</RollColumn></Configuration></PSXN><TSS1 /><EMAttitude /></Driver></ConfMotionCompensation>";
            var conf = (Icon.Elements.Waves.RawWaveProcessingService.Conf.ConfMotionCompensation)new System.Xml.Serialization.XmlSerializer(typeof(Icon.Elements.Waves.RawWaveProcessingService.Conf.ConfMotionCompensation)).Deserialize(new StringReader(xml));
            Assert.Equal(new[] { typeof(ConfPSXNDriver), typeof(ConfTSS1Driver), typeof(ConfEMAttitudeDriver) }, conf.Driver.Select(d => d.GetType()).ToArray());
            Assert.Equal(2, ((ConfPSXNDriver)conf.Driver[0]).Configuration.RollColumn);
        }

        [Fact]
        public void MotionFilter_PitchOutOfRange_LeavesGap()
        {
            // A pitch of 10° lies outside ±5°, so the filter drops both records and nothing is
            // corrected.
            Assert.Empty(Compensate(new ConfPSMCCDriver(), Bytes(Nmea("PSMCC,20.00,10.00,0.50")), new RangeBounds { MinPitch = -5, MaxPitch = 5 }));
        }

        private class Inputs : ITargetRegistry, Hosting.ILicenseHandler, Hosting.ISource
        {
            public HashSet<ITargetBlock<Point<FileEntry>>> Targets { get; } = new HashSet<ITargetBlock<Point<FileEntry>>>();
            public readonly Inputs Motion;
            /// <summary>
            /// Only the outer instance gets a Motion instance, which stops the construction from
            /// recursing.
            /// </summary>
            public Inputs(bool withMotion) { if (withMotion) Motion = new Inputs(false); }
            public void Start() { }
            public void Stop() { }
            public void Bind(ITargetRegistry source) { }
            public Icon.Elements.Licensing.LicenseFile.IconLicense<Icon.Elements.Waves.Licensing.LicenseRequest, Icon.Elements.Waves.Licensing.LicenseGrants> License => null;
            public bool TryFind(string name, out ITargetRegistry source) { source = Motion; return true; }
            public void Dispatch(System.Threading.Tasks.Task task) { }
            public object Tag => null;
            public void Reset() { }
            public readonly SourceRegistry Registry = new SourceRegistry();
            public SourceRegistry Context() => Registry;
            public string Label => "module";
            public Hosting.ILicenseHandler Handler => this;
            public void Send(DateTimeOffset time, string text) { foreach (var target in Targets) target.SendAsync(new Point<FileEntry>(time, new FileEntry { Content = Bytes(text) })).Wait(); }
        }

        [Fact]
        public void Module_CompensatesHeaveThenGivesHeightAndPeriod()
        {
            // The wave sensor sees half the sine while the vessel heaves the other half, so only
            // the compensated elevations give the full 2 m wave back; the motion comes CSV hex
            // encoded, and the spike filter removes a 50 m spike.
            var module = new Icon.Elements.Waves.RawWaveProcessingService.Conf.ConfProcessingModule
            {
                id = "module",
                Drivers = new List<Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers.ConfWaveDriver> { new Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers.ConfTextFile { Configuration = new TextFileWaveDriverConfiguration { Regex = @"(?<Timestamp>\S+) (?<SurfaceElevation_m>\S+)", TimestampFormat = "yyyy-MM-ddTHH:mm:ss.fff", Timeout = 10 } } },
                Outputs = new List<Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.ConfOutput<StandardWaveParameters>>(),
                RawWaveOutputs = new List<Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.ConfOutput<SeaSurfaceElevationValue>>(),
                WaveProcessingConfiguration = new WaveProcessingConfiguration(),
                SpikeFilter = new WaveSpikeFilterConfiguration(),
                MotionCompensation = new Icon.Elements.Waves.RawWaveProcessingService.Conf.ConfMotionCompensation
                {
                    InputEncoding = new List<Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings.ConfInputEncoding> { new Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings.ConfCsvHex() },
                    Inputs = new List<Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.ConfInput> { new Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.ConfInputRef { to = "motion" } },
                    Driver = new List<ConfMotionDriver> { new ConfPSXNDriver() },
                    SensorPositions = new MotionCorrectionConfiguration { MotionSensorPosition_m = new Offset(), WaveSensorPosition_m = new Offset() }
                }
            };
            var inputs = new Inputs(true);
            var pipeline = new Hosting.WaveSourcePipeline(module, inputs, "in");
            pipeline.Start(inputs);
            for (int i = 0; i * 0.5 <= 21 * 60; i++)
            {
                var time = Start.AddSeconds(i * 0.5);
                // Half the 1 m-amplitude sine goes to the wave sensor and the same half to the
                // heave. Their sum is the full wave.
                var half = 0.5 * Math.Sin(2 * Math.PI * i * 0.5 / 10);
                // Every character of the NMEA sentence becomes two hex digits, as ConfCsvHex
                // expects.
                var motion = string.Concat(Nmea(FormattableString.Invariant($"PSXN,10,0,0.00,0.00,{half:0.0000}")).Select(c => ((int)c).ToString("X2")));
                inputs.Motion.Send(time, FormattableString.Invariant($"{time:dd/MM/yyyy HH:mm:ss.fff},{motion}\r\n"));
                // Sample 1000, at 500 s, is replaced by a 50 m spike.
                inputs.Send(time, FormattableString.Invariant($"{time:yyyy-MM-ddTHH:mm:ss.fff} {(i == 1000 ? 50 : half):0.0000}\n"));
            }
            // Waits up to 10 s for the record stamped at 20 minutes.
            for (int wait = 0; wait < 100 && pipeline.Latest.Item1?.Timestamp != Start.AddMinutes(20); wait++)
                System.Threading.Thread.Sleep(100);
            var last = pipeline.Latest.Item1.Value;
            Assert.Equal(2 * Math.Sqrt(2), last.H4rm0_m.Value, 2);
            Assert.Equal(10, last.Tp_s.Value, 1);
            var counters = new StringWriter();
            inputs.Registry.Flush(counters, counters);
            Assert.Contains("valid messages", counters.ToString()); // the motion driver's own counters
        }

        [Fact]
        public void ParametricSpectra_GiveTheirHeightAndPeak()
        {
            // 400 bins of 0.0025 Hz, covering 0.0025 to 1 Hz.
            var frequencies = Enumerable.Range(1, 400).Select(i => i * 0.0025).ToList();
            WaveSpectrum Sample(Func<double, double> density) => new WaveSpectrum { Components = frequencies.Select(f => new WaveSpectrumComponent { CentralFrequency_Hz = f, Width_Hz = 0.0025, SpectralDensity_M2pHz = density(f) }).ToList() };
            var pm = Sample(PiersonMoskowitzSpectrum.FromFrequencyAndPeriod(2, 10).Evaluate);
            var gauss = Sample(new GaussianSpectrum(new GaussianParameters { Hs = 2, Fm = 0.1, SigmaG = 0.01 }).Evaluate);
            var jonswap = Sample(new JonswapSpectrum(new JonswapParameters { Alpha = 0.0081, Fm = 0.1, Gamma = 3.3, SigmaA = 0.07, SigmaB = 0.09 }).Evaluate);
            // Hm0 = 4·sqrt(m0), and both spectra were built for 2 m.
            Assert.Equal(2, 4 * Math.Sqrt(pm.ComputeMoment(0, 1)), 2);
            Assert.Equal(2, 4 * Math.Sqrt(gauss.ComputeMoment(0, 1)), 2);
            // A peak at 0.1 Hz corresponds to a 10 s period.
            Assert.Equal(0.1, pm.MaxComponent.CentralFrequency_Hz, 3);
            Assert.Equal(10, PiersonMoskowitzSpectrum.FromFrequencyAndHeight(2, 10).PeakPeriod, 6);
            Assert.Equal(0.1, jonswap.MaxComponent.CentralFrequency_Hz, 3);
        }

        [Fact]
        public void DirectionalSpectrum_RoundTripsDirectionAndSpread()
        {
            var spectrum = new WaveSpectrum { Components = new List<WaveSpectrumComponent> { new WaveSpectrumComponent { CentralFrequency_Hz = 0.1, Width_Hz = 0.01, SpectralDensity_M2pHz = 4, DirectionFrom_deg = 120, Spread_deg = 30 } } };
            var back = SpectrumData.ToWaveSpectrum(new DirectionalSpectrum(spectrum, 72)).Components.Single();
            Assert.Equal(4, back.SpectralDensity_M2pHz, 6);
            Assert.Equal(120, back.DirectionFrom_deg.Value, 3);
            Assert.Equal(30, back.Spread_deg.Value, 0);
        }

        [Fact]
        public void DirectionalWaveSpectrum_ReadsHeaderAndRows()
        {
            // A header line, a row of directions in degrees, then one row per frequency holding
            // one density per direction.
            var text = "ANO = 2025 MES = 6 DIA = 1 HORA = 12 LATITUD = 43.5 LONGITUD = -8.2\n0 90 180 270\n0.1 1 2 3 4\n0.11 5 6 7 8\nFIN\n";
            var reader = new StringReader(text);
            // Read where the decimal separator is a comma.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so the header's "43.5" and "-8.2" must
            // still parse under it.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            bool header;
            DateTime date;
            double longitude, latitude;
            try { header = DirectionalWaveSpectrum.ReadHeader(reader, out date, out longitude, out latitude); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            Assert.True(header);
            var spectrum = DirectionalWaveSpectrum.ReadSpectrum(reader);
            Assert.Equal((new DateTime(2025, 6, 1, 12, 0, 0), -8.2, 43.5), (date, longitude, latitude));
            Assert.Equal(new[] { 0.1, 0.11 }, spectrum.Frequencies);
            // The 7 in row 0.11 Hz, column 180°, comes back multiplied by π/180.
            Assert.Equal(7 * Math.PI / 180, spectrum.Sample(1, 2), 9);
        }
    }
}
