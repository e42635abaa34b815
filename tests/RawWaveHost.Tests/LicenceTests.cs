using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using App.Signing;
using Hosting;
using Icon.Elements.Licensing;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Stubs;
using Xunit;

namespace RawWaveHost.Tests
{
    /// <summary>
    /// Tests of how licence grants limit the host and the startup manager. Private fields and
    /// methods are reached by reflection.
    /// </summary>
    public class LicenceTests
    {
        static IconLicense<LicenseRequest, LicenseGrants> License(LicenseGrants grants) =>
            new IconLicense<LicenseRequest, LicenseGrants> { Request = new LicenseRequest(), Grants = grants };

        static ConfWaveProcessingService EmptyConfig() => new ConfWaveProcessingService
        {
            Inputs = new List<ConfInput>(), Outputs = new List<ConfStreamOutputDriver>(), Modules = new List<ConfProcessingModule>()
        };

        static SystemStatus NewStatus() => new SystemStatus { ProcessingModules = new List<ProcessingModuleStatus>() };

        /// <summary>
        /// Reads a private field by its name, so renaming the field breaks these tests.
        /// </summary>
        static object Field(StartupManager manager, string name) =>
            typeof(StartupManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);

        [Fact]
        public void WithoutLicenceProcessingDoesNotStart()
        {
            var dir = HostTests.TempDir();
            // A valid empty setup with no licence file beside it.
            File.WriteAllText(Path.Combine(dir, "Setup.xml"), "<WaveProcessingService><Inputs /><Outputs /><Modules /></WaveProcessingService>");
            var options = new TunnelOptions();
            // Port 0 lets the OS choose the setup server port.
            options.SetPort(0);
            options.SetConfigFilePath(Path.Combine(dir, "Setup.xml"));
            var manager = new StartupManager(options);

            manager.Start();

            var status = manager.GetSystemStatus();
            // Without a licence the setup is still read, but the licence status is negative.
            Assert.Equal(Polarity.Negative, status.LicenseFileStatus);
            Assert.Equal(Stage.Finished, status.ConfFileStatus);
            // The system key reported is the vendor id of the first device found.
            Assert.Equal(App.Signing.DeviceInfo.EnumerateDevices().First().VendorId, status.SystemKey);
            // No processing host is created without a licence.
            Assert.Null(Field(manager, "_processingHost"));
            manager.Stop();

            // A setup file in a folder that does not exist has no licence beside it either.
            options.SetConfigFilePath(Path.Combine(dir, "missing", "Setup.xml"));
            // A setup path in a folder that does not exist must also end in a negative licence
            // status, not a failure.
            manager = new StartupManager(options);
            manager.Start();
            Assert.Equal(Polarity.Negative, manager.GetSystemStatus().LicenseFileStatus);
            manager.Stop();
        }

        [Fact]
        public void TokenToolIsDrivenForTheDeviceFound()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
            // Puts the stub TokenTool first on PATH so it runs instead of any installed one. The
            // change lasts for the rest of the process.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "TokenTool") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            var device = App.Signing.DeviceInfo.EnumerateDevices().First();
            var transcript = new StringBuilder();

            // The lock is there because the callback may run on another thread.
            device.ReportBasic(text => { lock (transcript) transcript.Append(text); });

            Assert.NotEmpty(device.DeviceId);
            Assert.Contains("detail device", transcript.ToString());
        }

        [Fact]
        public void SensorsBeyondTheGrantAreRefused()
        {
            var config = EmptyConfig();
            // Two inputs against a grant of one sensor.
            config.Modules.Add(new ConfProcessingModule { id = "m", Inputs = new List<ConfInput> { new ConfInputRef(), new ConfInputRef() } });
            var host = new ProcessingHost(config, NewStatus(), License(new LicenseGrants { RequireMaximumSensors = new RequireMaximumSensors { Count = 1 } }));

            // The refusal comes at Start, with a message beginning "License violation".
            Assert.StartsWith("License violation", Assert.Throws<Exception>(() => host.Start()).Message);
        }

        [Fact]
        public void GuiDoesNotStartWithoutItsGrant()
        {
            var status = NewStatus();
            var config = EmptyConfig();
            config.WebViewServer = new ConfWebViewServer();
            var host = new ProcessingHost(config, status, License(new LicenseGrants()));

            host.Start();

            Assert.Null(status.LocalWebViewServerUrl);
            host.Stop();
        }

        [Fact]
        public async Task EndOfRunTimeStopsProcessingWithWarning()
        {
            var status = NewStatus();
            // A maximum run time of 0 minutes is already used up at the first poll.
            var license = License(new LicenseGrants { RequireMaximumRunTime = new RequireMaximumRunTime { MaximumRunTime_Minutes = 0 } });
            var host = new ProcessingHost(EmptyConfig(), status, license);
            host.Start();
            var manager = new StartupManager(new TunnelOptions());
            // The manager is never started. Its private fields are set so that PollIfTrial sees
            // this licence and host.
            typeof(StartupManager).GetField("_iconLicense", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, license);
            typeof(StartupManager).GetField("_processingHost", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, host);

            // PollIfTrial is private and returns a Task, so it is invoked by reflection and
            // awaited.
            await (Task)typeof(StartupManager).GetMethod("PollIfTrial", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { status });

            Assert.StartsWith("License violation", status.TrialWarning);
            // Running out of time both records a warning and clears the processing host.
            Assert.Null(Field(manager, "_processingHost"));
        }

        [Fact]
        public void UsageRecordsReachTheUsageServer()
        {
            var store = Path.GetTempFileName();
            // A local usage server at the app's endpoint appends the records it receives to the
            // store file.
            var server = new UsageServer(AppStrings.Endpoint(), store);
            server.Start();
            try
            {
                var status = NewStatus();
                status.SystemKey = "K1";
                // The record carries the licence key, and the system key as "hash".
                var host = new ProcessingHost(EmptyConfig(), status, License(new LicenseGrants { RequireUsageTracker = new RequireUsageTracker { Key = "LicenceTests" } }));
                host.Start();
                host.Stop();
                Assert.Contains("\"license\":\"LicenceTests\",\"hash\":\"K1\"", File.ReadAllText(store));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public async Task LicensingClientReportsTheRefusal()
        {
            // A local licensing server that refuses the request. The refusal must surface as an
            // HttpRequestException naming status 403.
            var server = new LicensingServer(AppStrings.ServiceBaseUrl());
            server.Start();
            try
            {
                var e = await Assert.ThrowsAsync<HttpRequestException>(() =>
                    new LicensingClient("user", "secret").NewLicenseAsync(Guid.NewGuid(), "RawWave", "Full", "<IconLicense />", "test"));
                Assert.Contains("403", e.Message);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
