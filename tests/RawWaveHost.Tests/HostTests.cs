using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CommandLine;
using Hosting;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.WaveDrivers;
using Icon.Elements.Common.Inputs.File;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests open loopback ports and servers: run one class at a time, so that a port taken as free
// by one test is not taken meanwhile by another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RawWaveHost.Tests
{
    /// <summary>
    /// Tests of option parsing, the setup server and the web view server. Each test binds its own
    /// loopback port and works in its own temporary folder.
    /// </summary>
    public class HostTests
    {
        static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Binding to port 0 lets the OS pick a free port, which is read back and released at once.
        /// It stays free only until someone else binds it.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Blocks on the request. A non-success status or a refused connection throws, and the stop
        /// test relies on that.
        /// </summary>
        static string Get(string url) => http.GetStringAsync(url).Result;

        /// <summary>
        /// The setup file is Setup.xml inside dir. The file need not exist yet.
        /// </summary>
        static StartupManager StartManager(string dir, int port)
        {
            var options = new TunnelOptions();
            options.SetPort(port);
            options.SetConfigFilePath(Path.Combine(dir, "Setup.xml"));
            var manager = new StartupManager(options);
            manager.Start();
            return manager;
        }

        /// <summary>
        /// A new GUID per call, so no two tests share a setup file or folder.
        /// </summary>
        internal static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Fact]
        public void OptionsAreParsedWithTheSetupPortDefault()
        {
            var options = Parser.Default.ParseArguments<ServiceOptions>(new[] { "-c", "-f", "a.xml", "-n", "3", "-l", "de-DE", "-g", "log.txt" }).Value;

            Assert.True(options.ConsoleMode);
            Assert.Equal(new[] { "a.xml", "3", "de-DE", "log.txt" }, new[] { options.ConfigFilePath, options.ServiceId, options.Language, options.LogFile });
            // Without -p the setup port falls back to 32886. With -p the given value wins.
            Assert.Equal(32886, options.SetupUiPort);
            Assert.Equal(40000, Parser.Default.ParseArguments<ServiceOptions>(new[] { "-p", "40000" }).Value.SetupUiPort);
        }

        [Fact]
        public void InstallWithConfigFileButNoServiceIdIsRefused()
        {
            var error = new StringWriter();
            var saved = Console.Error;
            Console.SetError(error);
            try
            {
                // Main is non-public and static, so it is reached through reflection. Standard
                // error is restored in the finally block so later tests keep their writer.
                typeof(ServiceOptions).Assembly.GetType("RawWaveHost.Program")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { new[] { "-i", "-f", "a.xml" } });
            }
            finally
            {
                Console.SetError(saved);
            }

            Assert.Contains("service ID (-n) is needed", error.ToString());
        }

        [Fact]
        public void StartupManagerRunsTheSetupServerUntilStopped()
        {
            var port = FreePort();
            var manager = StartManager(TempDir(), port);

            // The status object is wrapped under a "SystemStatus" key.
            var status = JObject.Parse(Get("http://localhost:" + port + "/api/SystemStatus"))["SystemStatus"];

            Assert.Equal("http://localhost:" + port, (string)status["SetupUiUrl"]);
            Assert.Equal(Path.GetDirectoryName(typeof(StartupManager).Assembly.Location), (string)status["ProgramDir"]);
            // The fresh folder holds no Setup.xml, so no processing module is reported.
            Assert.Empty(status["ProcessingModules"]);
            manager.Stop();
            // Once stopped, the port no longer answers. The failure arrives wrapped by .Result,
            // hence ThrowsAny rather than an exact type.
            Assert.ThrowsAny<Exception>(() => Get("http://localhost:" + port + "/api/SystemStatus"));
        }

        [Fact]
        public void SetupServerServesItsPageTreeAndSavesTheSetup()
        {
            var dir = TempDir();
            var port = FreePort();
            var manager = StartManager(dir, port);
            var url = "http://localhost:" + port;
            try
            {
                Assert.Contains("api/SystemSetup", Get(url + "/"));
                Assert.Contains("function getJson", Get(url + "/common/api.js"));
                // The tree endpoint echoes the queried folder as a node value.
                Assert.Contains("\"value\":\"" + dir + "\"", Get(url + "/api/treeNodes?parentNodePath=" + Uri.EscapeDataString(dir)));

                var xml = "<WaveProcessingService><Inputs /><Outputs /><Modules /></WaveProcessingService>";
                // The XML holds no quotes or backslashes, so it can be spliced into the JSON
                // string unescaped.
                var body = new StringContent("{\"ConfXml\":\"" + xml + "\"}", Encoding.UTF8, "application/json");
                Assert.True(http.PutAsync(url + "/api/SystemSetup", body).Result.IsSuccessStatusCode);

                // The PUT text is saved byte for byte as the setup file.
                Assert.Equal(xml, File.ReadAllText(Path.Combine(dir, "Setup.xml")));
                Assert.Equal(Stage.Finished, manager.GetSystemStatus().ConfFileStatus);
            }
            finally
            {
                manager.Stop();
            }
        }

        [Fact]
        public void WebGuiServerAnswersEachRouteAndStartsTheTunnel()
        {
            // One Datawell parameter set (Hm0 2.50 m) in a file, processed behind a licence that
            // grants the GUI.
            var path = Path.GetTempFileName();
            // The third record closes the set formed by the first two, so exactly one parameter
            // set comes out.
            File.WriteAllLines(path, new[] { "F4256933C3400000000FA0000000000000000000003E8000000000", "FE266933C34000001900000000000002BC0000000000000000", "FA256933CA480000000FA0000000000000000000003E8000000000" }.Select(hex => "06/12/2025 05:46:40.000," + hex));
            var port = FreePort();
            // The module samples at 4 Hz, with a 30 s output interval and a 1 minute processing
            // period.
            var config = new ConfWaveProcessingService
            {
                Inputs = new List<ConfInput>(),
                Outputs = new List<ConfStreamOutputDriver>(),
                Modules = new List<ConfProcessingModule> { new ConfProcessingModule
                {
                    id = "buoy",
                    Inputs = new List<ConfInput> { new ConfFile { id = "in", Configuration = new FileConfiguration { Path = path } } },
                    InputEncoding = new List<ConfInputEncoding> { new ConfCsvHex() },
                    Drivers = new List<ConfWaveDriver> { new ConfDatawellHva() },
                    WaveProcessingConfiguration = new WaveProcessingConfiguration { InputDataFrequency_Hz = 4, OutputInterval_Seconds = 30, ProcessingPeriod_Minutes = 1 },
                    Outputs = new List<ConfOutput<StandardWaveParameters>>(),
                    RawWaveOutputs = new List<ConfOutput<SeaSurfaceElevationValue>>()
                } },
                WebViewServer = new ConfWebViewServer { Port = port, NgrokTunnel = new ConfNgrokTunnel() }
            };
            var status = new SystemStatus { ProcessingModules = new List<ProcessingModuleStatus>() };
            // The EnableGui grant is what lets the web view server start. Without it no local URL
            // is set.
            var license = new IconLicense<LicenseRequest, LicenseGrants> { Request = new LicenseRequest(), Grants = new LicenseGrants { EnableGui = new EnableGui() } };
            var host = new ProcessingHost(config, status, license);
            host.Start();
            var url = "http://localhost:" + port;
            var source = url + "/api/modules/buoy/sources/in";
            try
            {
                // Waits up to 10 s (100 × 100 ms) for the set to reach the source history before
                // anything is asserted.
                for (var i = 0; i < 100 && JObject.Parse(Get(source + "/data/all"))["points"].Count() == 0; i++) Thread.Sleep(100);

                Assert.Equal(url, status.LocalWebViewServerUrl);
                Assert.Contains("api/modules", Get(url + "/"));
                Assert.Contains("parameters", (string)JObject.Parse(Get(url + "/api/setup"))["WebviewConfJson"]);
                Assert.Equal("buoy", (string)JObject.Parse(Get(url + "/api/modules"))["modules"][0]["id"]);
                Assert.Equal("in", (string)JObject.Parse(Get(url + "/api/modules/buoy/sources"))["sources"][0]["id"]);
                Assert.Equal(2.5, (double)JObject.Parse(Get(source + "/data/latest"))["point"]["Value"]["H4rm0_m"], 6);
                Assert.Single(JObject.Parse(Get(source + "/data/all"))["points"]);
                // The one set's time lies between the two since-bounds: after 2000, before 2100.
                Assert.Single(JObject.Parse(Get(source + "/data/since/2000-01-01T00:00:00Z"))["points"]);
                Assert.Empty(JObject.Parse(Get(source + "/data/since/2100-01-01T00:00:00Z"))["points"]);
                // An unknown source or module answers 204 No Content, not an error status.
                Assert.Equal(HttpStatusCode.NoContent, http.GetAsync(url + "/api/modules/buoy/sources/nosuch/data/latest").Result.StatusCode);
                Assert.Equal(HttpStatusCode.NoContent, http.GetAsync(url + "/api/modules/nosuch/sources").Result.StatusCode);
                // An empty body to setWebViewConf is refused with 400.
                Assert.Equal(HttpStatusCode.BadRequest, http.PostAsync(url + "/api/setup/setWebViewConf", new StringContent("")).Result.StatusCode);
                // The tunnel URL is filled in asynchronously. The test expects it to equal the
                // local address.
                for (var i = 0; i < 100 && status.InternetWebViewServerUrl == null; i++) Thread.Sleep(100);
                Assert.Equal("http://localhost:" + port, status.InternetWebViewServerUrl);
            }
            finally
            {
                host.Stop();
            }
        }
    }
}
