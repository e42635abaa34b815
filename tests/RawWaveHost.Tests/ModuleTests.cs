using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
using Xunit;

namespace RawWaveHost.Tests
{
    /// <summary>
    /// Tests of the wave drivers on hand-made input, and of whole modules run by a host.
    /// </summary>
    public class ModuleTests
    {
        // Buoy telemetry made by hand: parametric (Hm0 2.50 m, Tp 10.00 s) and summary (Hmax 4.00 m,
        // Tz 7.00 s) records at 1765000000, then a parametric record 30 minutes later that closes
        // the first set.
        const string Parametric = "F4256933C3400000000FA0000000000000000000003E8000000000";
        const string Summary = "FE266933C34000001900000000000002BC0000000000000000";
        const string NextParametric = "FA256933CA480000000FA0000000000000000000003E8000000000";
        /// <summary>
        /// A record type the driver does not know. It is counted as a telemetry error rather than
        /// parsed.
        /// </summary>
        const string UnknownType = "F1996933C340000000000000000000000000000000000000000000";
        // Position record at 1765000000: latitude raw -8388608 (no data), longitude 120°E.
        const string Position = "F5806933C3400000800000555555";

        /// <summary>
        /// Sends each text as one entry through the driver; returns its value points and the
        /// flagged counters.
        /// </summary>
        static (List<Point<SeaSurfaceElevationValue>> points, string flagged) Drive(IWaveDriver<SeaSurfaceElevationValue> driver, params string[] texts)
        {
            // A fresh registry per call, so the counters reflect this run only.
            var registry = new SourceRegistry();
            driver.Attach(registry, "in", "in");
            var output = new BufferBlock<Point<SeaSurfaceElevationValue>>();
            driver.Propagator.LinkTo(output);
            // Each character becomes one byte, so the texts must hold only chars 0–255.
            foreach (var text in texts) driver.Propagator.SendAsync(new Point<FileEntry>(DateTimeOffset.UtcNow, new FileEntry { Content = text.Select(c => (byte)c).ToArray() })).Wait();
            // Complete and wait, so all points and counters are final before they are read.
            driver.Propagator.Complete();
            driver.Propagator.Completion.Wait();
            output.TryReceiveAll(out var points);
            var flagged = new StringWriter();
            registry.Flush(flagged, new StringWriter());
            // TryReceiveAll leaves the list null when nothing arrived. Only Off points are
            // returned.
            return ((points ?? new List<Point<SeaSurfaceElevationValue>>()).Where(p => p.Type == Switch.Off).ToList(), flagged.ToString());
        }

        /// <summary>
        /// Named regex groups supply the timestamp and the elevation of each line.
        /// </summary>
        static ConfTextFile TextFile() => new ConfTextFile
        {
            Configuration = new TextFileWaveDriverConfiguration { Regex = @"^(?<Timestamp>\S+) (?<SurfaceElevation_m>\S+)$", TimestampFormat = "yyyy-MM-ddTHH:mm:ss.fff'Z'", Timeout = 10 }
        };

        [Fact]
        public void TextFileDriverReadsTimestampedElevations()
        {
            // The middle line does not match the regex and counts as one unparseable line. The
            // third line is 250 ms after the first.
            var (points, flagged) = Drive(TextFile().GetDriver(null), "2025-06-01T12:00:00.000Z 0.5\r\nno elevation here\r\n2025-06-01T12:00:00.250Z -0.25\r\n");

            Assert.Equal(new[] { 0.5, -0.25 }, points.Select(p => p.Value.SurfaceElevation_m));
            Assert.Equal(new DateTimeOffset(2025, 6, 1, 12, 0, 0, 250, TimeSpan.Zero), points[1].Timestamp);
            Assert.Contains("Unparseable lines = 1", flagged);
        }

        [Fact]
        public void WaveRadarRexDriverGivesElevationBelowAirGapAndDropsBadSentences()
        {
            var radar = new ConfWaveRadarRex { Configuration = new WaveRadarRexDriverConfiguration { AirGap_Metres = 15 } };

            // Elevation is the air gap minus the range: 15 − 12.5 = 2.5. The second sentence fails
            // its checksum, and the third is not a number.
            var (points, flagged) = Drive(radar.GetDriver(null), "$RDREX,12.500*6D\r\n$RDREX,12.000*00\r\n$RDREX,abc*15\r\n");

            Assert.Equal(2.5, Assert.Single(points).Value.SurfaceElevation_m, 6);
            Assert.Contains("checksum failures", flagged);
            Assert.Contains("invalid messages = 1", flagged);
        }

        [Fact]
        public void WaveRadarRexDriverWithoutChecksumValidationKeepsBadChecksums()
        {
            var radar = new ConfWaveRadarRex { Configuration = new WaveRadarRexDriverConfiguration { AirGap_Metres = 15, ValidateChecksum = false } };

            // With validation off, the bad-checksum sentence is used: 15 − 12 = 3.
            var (points, _) = Drive(radar.GetDriver(null), "$RDREX,12.000*00\r\n");

            Assert.Equal(3, Assert.Single(points).Value.SurfaceElevation_m, 6);
        }

        /// <summary>
        /// Sends each message as the bytes of one entry, as the CsvHex encoding hands them over.
        /// </summary>
        static (List<Point<StandardWaveParameters>> sets, string flagged) DriveDatawell(params string[] messages)
        {
            var driver = new ConfDatawellHxv().GetDriver(null);
            var sets = new List<Point<StandardWaveParameters>>();
            var sink = new ActionBlock<Point<StandardWaveParameters>>(p => sets.Add(p));
            // PropagateCompletion makes the sink complete when the driver's parameter block does.
            // The sink is then waited on so the list is full.
            driver.Parameters.LinkTo(sink, new DataflowLinkOptions { PropagateCompletion = true });
            // Hex to raw chars, one per byte pair; for example, "F4" becomes (char)0xF4.
            var (_, flagged) = Drive(driver, messages.Select(hex => new string(Enumerable.Range(0, hex.Length / 2).Select(i => (char)Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray())).ToArray());
            sink.Completion.Wait();
            return (sets, flagged);
        }

        [Fact]
        public void DatawellDriverAssemblesOneParameterSetPerTimestamp()
        {
            // The position record adds its longitude to the set, and its no-data latitude stays
            // null. Only the first set comes out, because nothing closes the last record's set.
            var (sets, _) = DriveDatawell(Parametric, Summary, Position, NextParametric);

            var set = Assert.Single(sets);
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1765000000), set.Timestamp);
            Assert.Equal(2.5, set.Value.H4rm0_m.Value, 6);
            Assert.Equal(10, set.Value.Tp_s.Value, 6);
            Assert.Equal(4, set.Value.Hmax_m.Value, 6);
            Assert.Equal(7, set.Value.Tz_s.Value, 6);
            Assert.Null(set.Value.SensorLatitude_degN);
            Assert.Equal(120, set.Value.SensorLongitude_degE.Value, 6);
        }

        [Fact]
        public void DatawellDriverCountsCrcFailuresAndUnknownRecords()
        {
            // Replacing the first two hex digits breaks that record's CRC. Together with the
            // unknown type this gives two errors.
            var (sets, flagged) = DriveDatawell("F5" + Parametric.Substring(2), UnknownType, NextParametric);

            Assert.Empty(sets);
            Assert.Contains("Telemetry errors = 2", flagged);
        }

        static ProcessingHost StartHost(ConfProcessingModule module, SystemStatus status)
        {
            var config = new ConfWaveProcessingService { Inputs = new List<ConfInput>(), Outputs = new List<ConfStreamOutputDriver>(), Modules = new List<ConfProcessingModule> { module } };
            // Empty grants set no limits, so any module starts.
            var host = new ProcessingHost(config, status, new IconLicense<LicenseRequest, LicenseGrants> { Request = new LicenseRequest(), Grants = new LicenseGrants() });
            host.Start();
            return host;
        }

        /// <summary>
        /// The module samples at 4 Hz, with a 30 s output interval and a 1 minute processing
        /// period.
        /// </summary>
        static ConfProcessingModule Module(string id, string path, ConfWaveDriver driver) => new ConfProcessingModule
        {
            id = id,
            Inputs = new List<ConfInput> { new ConfFile { id = "in", Configuration = new FileConfiguration { Path = path } } },
            InputEncoding = new List<ConfInputEncoding>(),
            Drivers = new List<ConfWaveDriver> { driver },
            WaveProcessingConfiguration = new WaveProcessingConfiguration { InputDataFrequency_Hz = 4, OutputInterval_Seconds = 30, ProcessingPeriod_Minutes = 1 },
            Outputs = new List<ConfOutput<StandardWaveParameters>>(),
            RawWaveOutputs = new List<ConfOutput<SeaSurfaceElevationValue>>()
        };

        /// <summary>
        /// Waits for the source's latest parameter set with a wave height; returns it and the history.
        /// </summary>
        static (Point<StandardWaveParameters> latest, LinkedList<Point<StandardWaveParameters>> history) WaitForParameters(ProcessingHost host, string id)
        {
            // Polls for up to 10 s. Returns nulls on timeout, so the test fails on the first
            // dereference.
            for (var i = 0; i < 100; i++)
            {
                // Latest is a tuple whose first item stays null until a set arrives.
                if (host.TryGetSensor(id, out var sensor) && sensor.Latest.Item1?.Value.H4rm0_m != null) return (sensor.Latest.Item1, sensor.GetAll().Item1);
                Thread.Sleep(100);
            }
            return (null, null);
        }

        [Fact]
        public void TextFileModuleProcessesAFileIntoHistoryAndStatus()
        {
            // Three minutes of a 1 m sine with an 8 s period at 4 Hz, ending now.
            var path = Path.GetTempFileName();
            var end = DateTimeOffset.UtcNow;
            // 720 samples at 4 Hz span 180 s, ending now. With 32 samples per cycle the period is
            // 8 s. The invariant culture keeps '.' as the decimal sign.
            File.WriteAllLines(path, Enumerable.Range(0, 720).Select(i => end.AddSeconds((i - 720) / 4.0).UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z' ") + Math.Sin(2 * Math.PI * i / 32.0).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture)));
            var status = new SystemStatus { ProcessingModules = new List<ProcessingModuleStatus>() };
            var host = StartHost(Module("text", path, TextFile()), status);

            var (latest, history) = WaitForParameters(host, "text/in");

            // A unit-amplitude sine has a standard deviation of 0.707, so 4σ ≈ 2.83 m.
            Assert.InRange(latest.Value.H4rm0_m.Value, 2.7, 2.9);
            Assert.InRange(latest.Value.Tz_s.Value, 7.5, 8.5);
            Assert.NotEmpty(history);
            // One module, "text", with one source, "in".
            Assert.Equal("in", Assert.Single(Assert.Single(status.ProcessingModules, m => m.ModuleId == "text").Sources).SourceId);
            host.Stop();
        }

        [Fact]
        public void DatawellModuleProcessesAFileIntoHistory()
        {
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { Parametric, Summary, NextParametric }.Select(hex => "06/12/2025 05:46:40.000," + hex));
            var module = Module("buoy", path, new ConfDatawellHva());
            // CsvHex turns each CSV line's hex field into the bytes the driver reads.
            module.InputEncoding.Add(new ConfCsvHex());
            var host = StartHost(module, new SystemStatus { ProcessingModules = new List<ProcessingModuleStatus>() });

            var (latest, history) = WaitForParameters(host, "buoy/in");

            Assert.Equal(2.5, latest.Value.H4rm0_m.Value, 6);
            // The history holds that very point, not a copy.
            Assert.Same(latest, Assert.Single(history));
            host.Stop();
        }
    }
}
