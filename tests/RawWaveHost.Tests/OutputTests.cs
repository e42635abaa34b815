using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.InputBackup;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs.Outputs;
using Xunit;

namespace RawWaveHost.Tests
{
    /// <summary>
    /// Each test builds one output from its configuration, sends the single Parameters point and
    /// reads back the text its driver wrote. Dispose stops the host that the constructor started.
    /// </summary>
    public class OutputTests : IDisposable
    {
        /// <summary>
        /// Every expected text below comes from this point: the timestamp gives "12:00:00Z", "1200"
        /// and the XML file name, and Hm0 2.5, Hmax 4, Tp 10, Tz 7 and direction 180 give the
        /// numbers.
        /// </summary>
        static readonly Point<StandardWaveParameters> Parameters = new Point<StandardWaveParameters>(new DateTimeOffset(2025, 6, 1, 12, 0, 0, TimeSpan.Zero),
            new StandardWaveParameters { H4rm0_m = 2.5, Hmax_m = 4, Tp_s = 10, Tz_s = 7, PeakDir_deg = 180 });

        readonly string dir = HostTests.TempDir();
        readonly ProcessingHost host;
        readonly WaveSourcePipeline resolver;

        /// <summary>
        /// A started host with one shared file driver "shared"; the resolver is a source of it.
        /// </summary>
        public OutputTests()
        {
            // No inputs or modules are needed. The single output driver exists so that a reference
            // to "shared" can be resolved.
            var config = new ConfWaveProcessingService
            {
                Inputs = new List<ConfInput>(),
                Outputs = new List<ConfStreamOutputDriver> { File("shared") },
                Modules = new List<ConfProcessingModule>()
            };
            host = new ProcessingHost(config, new SystemStatus { ProcessingModules = new List<ProcessingModuleStatus>() },
                new IconLicense<LicenseRequest, LicenseGrants> { Request = new LicenseRequest(), Grants = new LicenseGrants() });
            host.Start();
            // The resolver uses the host as its handler, which is how driver references such as
            // "shared" are looked up.
            resolver = new WaveSourcePipeline(new ConfProcessingModule(), new ConfigSource { Handler = host }, "s1");
        }

        public void Dispose() => host.Stop();

        /// <summary>
        /// Without an id, the driver writes under "own", which Written() reads by default. The
        /// quoted format keeps the file name fixed at out.txt, so the tests know which file to
        /// read.
        /// </summary>
        ConfFileStreamOutputDriver File(string id = null) => new ConfFileStreamOutputDriver
        {
            id = id,
            Configuration = new InputBackupConfiguration { BaseDir = Path.Combine(dir, id ?? "own"), FileNameFormat = "'out.txt'" }
        };

        /// <summary>
        /// Completing the block and waiting for its completion lets the driver finish before the
        /// file is read. The 5 s bound turns a hang into a failure.
        /// </summary>
        static void Send<T>(DriverSetup<T> output, Point<T> point)
        {
            output.Block.SendAsync(point).Wait();
            output.Block.Complete();
            Assert.True(output.Completion.Wait(5000));
        }

        /// <summary>
        /// The text of the file that a file driver wrote, waiting briefly for a shared driver.
        /// </summary>
        string Written(string id = "own", string name = "out.txt")
        {
            // Polls for up to 50 × 100 ms = 5 s. Send does not complete a shared driver, so its
            // file can appear late. Single() fails if more than one file matches.
            for (var i = 0; i < 50 && (!Directory.Exists(Path.Combine(dir, id)) || Directory.GetFiles(Path.Combine(dir, id), name, SearchOption.AllDirectories).Length == 0); i++) Thread.Sleep(100);
            return System.IO.File.ReadAllText(Directory.GetFiles(Path.Combine(dir, id), name, SearchOption.AllDirectories).Single());
        }

        [Fact]
        public void CsvWritesPrefixThenOneLinePerParameterSet()
        {
            Send(new ConfCsvOutput { LinePrefix = "Time,Values\r\n", Driver = File() }.GetOutput(resolver), Parameters);

            var text = Written();
            // After the prefix, each line starts with the ISO UTC timestamp.
            Assert.StartsWith("Time,Values\r\n2025-06-01T12:00:00Z,", text);
            Assert.Contains(",2.5,", text);
        }

        [Fact]
        public void CustomTextFormatsThePointWithSmartFormat()
        {
            var output = new ConfCustomTextOutput<StandardWaveParameters> { Header = "Hm0 Tp\n", Format = "{Timestamp:HHmm} {Value.H4rm0_m:0.00} {Value.Tp_s}\n", Driver = File() };

            Send(output.GetOutput(resolver), Parameters);

            // "HHmm" turns the timestamp into 1200, and "0.00" turns Hm0 2.5 into 2.50.
            Assert.Equal("Hm0 Tp\n1200 2.50 10\n", Written());
        }

        [Fact]
        public void XmlWritesARecordUnderOutputDirByDefault()
        {
            // With no Driver given, the record goes under OutputDir and the file is named after
            // the point's timestamp.
            Send(new ConfXmlOutput { OutputDir = Path.Combine(dir, "xml") }.GetOutput(resolver), Parameters);

            var text = Written("xml", "2025-06-01_12-00-00");
            Assert.Contains("<H4rm0_m>2.5</H4rm0_m>", text);
            Assert.Contains("id=\"" + resolver.Name + "\"", text);
        }

        static void AssertXdr(string sentence)
        {
            // The NMEA checksum is the XOR of every character between '$' and '*', written as two
            // hex digits. The trailing CR is ignored because only the two digits after '*' are
            // compared.
            var body = sentence.Substring(1, sentence.IndexOf('*') - 1);
            Assert.Equal(body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2"), sentence.Substring(sentence.IndexOf('*') + 1, 2));
            // Hm0 2.5 and Hmax 4 appear as "0002.500000" and "0004.000000", each tagged with the
            // sensor id.
            Assert.StartsWith("$YXXDR,D,0002.500000,M,WR1 HM0,D,0004.000000,M,WR1 HMAX,", sentence);
        }

        [Fact]
        public void YXXDRSentenceCarriesSensorIdAndValidChecksum()
        {
            Send(new ConfYXXDRNmea { SensorId = "WR1", Driver = File() }.GetOutput(resolver), Parameters);

            AssertXdr(Written());
        }

        [Fact]
        public void WaveViewLineEndsWithLineSuffix()
        {
            Send(new ConfWaveView { LineSuffix = ";", Driver = File() }.GetOutput(resolver), Parameters);

            // Hm0 and Hmax use two decimals, Tp and Tz one, and the direction none. The suffix
            // comes before the CRLF.
            Assert.Equal("WAVEVIEW,1,2025-06-01T12:00:00Z,2.50,4.00,10.0,7.0,180;\r\n", Written());
        }

        [Fact]
        public void RefWritesToTheSharedDriver()
        {
            // This output has no driver of its own, so the file appears under the host's "shared"
            // directory.
            Send(new ConfWaveView { Driver = new ConfStreamOutputDriverRef { to = "shared" } }.GetOutput(resolver), Parameters);

            Assert.StartsWith("WAVEVIEW,1,", Written("shared"));
        }

        [Fact]
        public void RefToAnUndefinedDriverStopsSetup()
        {
            // Assert.Throws matches the exact type, so this needs a plain Exception, not a
            // subclass.
            var error = Assert.Throws<Exception>(() => new ConfWaveView { Driver = new ConfStreamOutputDriverRef { to = "nowhere" } }.GetOutput(resolver));

            Assert.Contains("nowhere", error.Message);
        }

        static string ReadLine(Stream stream)
        {
            var line = new List<byte>();
            // Reads byte by byte up to LF or end of stream. A CR before the LF stays in the line.
            for (var b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte()) line.Add((byte)b);
            return new string(line.Select(b => (char)b).ToArray());
        }

        [Fact]
        public void TcpConnectWaitsForAPeerThatIsNotListeningYet()
        {
            var port = HostTests.FreePort();
            // The output is created before anything listens, so the driver's first connect
            // attempts fail. The 0.2 s reconnect interval keeps the wait short.
            var output = new ConfCsvOutput { Driver = new ConfTcpConnectStreamOutputDriver { Configuration = new TcpConnectConfiguration { Host = "127.0.0.1", Port = port, ReconnectInterval_Seconds = 0.2 } } }.GetOutput(resolver);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();

            var accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(5000));
            using (var client = accept.Result)
            {
                // Points are dropped until the transport has its connection: send until one arrives.
                var stream = client.GetStream();
                client.ReceiveTimeout = 5000;
                // Sends at most 50 points, 100 ms apart, stopping once data has arrived.
                for (var i = 0; i < 50 && !stream.DataAvailable; i++) { output.Block.SendAsync(Parameters).Wait(); Thread.Sleep(100); }
                Assert.StartsWith("2025-06-01T12:00:00Z,", ReadLine(stream));
            }
            output.Block.Complete();
            listener.Stop();
        }

        [Fact]
        public void SerialWritesToAPseudoTerminal()
        {
            // socat links two pseudo-terminals at dir/a and dir/b, so whatever the driver writes
            // to a can be read from b.
            var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/a pty,raw,echo=0,link={dir}/b");
            try
            {
                // Waits up to 5 s for socat to create the link.
                for (var i = 0; i < 50 && !System.IO.File.Exists(dir + "/b"); i++) Thread.Sleep(100);
                var output = new ConfYXXDRNmea { SensorId = "WR1", Driver = new ConfSerialStreamOutputDriver { Configuration = new SerialPortConfiguration { PortName = dir + "/a", BaudRate = 9600, DataBits = 8 } } }.GetOutput(resolver);
                output.InputSource().Start();
                using (var peer = new FileStream(dir + "/b", FileMode.Open, FileAccess.Read))
                {
                    // The blocking read runs on a task so that Wait(5000) can bound it.
                    var line = Task.Run(() => ReadLine(peer));
                    output.Block.SendAsync(Parameters).Wait();
                    Assert.True(line.Wait(5000));
                    AssertXdr(line.Result);
                }
                output.Block.Complete();
            }
            finally { socat.Kill(); }
        }
    }
}
