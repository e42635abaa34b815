using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks.Dataflow;
using App.Recording;
using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.InputBackup;
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.TcpListen;
using Icon.Elements.Common.Inputs.Udp;
using Icon.Elements.Licensing.LicenseFile;
using Icon.Elements.Waves.Licensing;
using Icon.Elements.Waves.RawWaveProcessingService;
using Icon.Elements.Waves.RawWaveProcessingService.Conf;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs.Sim;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using Xunit;

namespace RawWaveHost.Tests
{
    /// <summary>
    /// Each test builds one input from its configuration element, starts it and checks the bytes it
    /// delivers.
    /// </summary>
    public class InputTests
    {
        /// <summary>
        /// The host gets no configuration, status or licence. It serves only as handler and holds
        /// the counters read by Context().
        /// </summary>
        private readonly ProcessingHost host = new ProcessingHost(null, null, null);
        private readonly StringBuilder received = new StringBuilder();

        /// <summary>Makes the input from its configuration element and collects the bytes it delivers.</summary>
        private ITargetRegistry Start(ConfInput conf)
        {
            var input = conf.GetInput(new ConfigSource { Handler = host });
            // Only Off points carry content worth collecting. The lock is needed because the block
            // runs on a pool thread while the test reads.
            input.Targets.Add(new ActionBlock<Point<FileEntry>>(p => { if (p.Type == App.Recording.Switch.Off) lock (received) received.Append(Encoding.ASCII.GetString(p.Value.Content)); }));
            input.Start();
            return input;
        }

        private string WaitFor(string text)
        {
            // Polls for up to 5 s and returns whatever arrived, so a failed assertion shows the
            // partial text.
            for (var i = 0; i < 50 && !Received().Contains(text); i++) Thread.Sleep(100);
            return Received();
        }

        private string Received()
        {
            lock (received) return received.ToString();
        }

        [Fact]
        public void FileInputDeliversFileBytesAndRegistryCountsThem()
        {
            var path = Path.GetTempFileName();
            // The text is 55 bytes, more than one 50-byte chunk, so the count below must sum
            // several reads.
            File.WriteAllText(path, "file bytes, more than one fifty-byte chunk of them, end");
            var input = Start(new ConfFile { Configuration = new FileConfiguration { Path = path } });

            Assert.EndsWith("end", WaitFor("end"));
            input.Stop();
            var counts = new StringWriter();
            // Flush writes flagged counters to the first writer and plain counts to the second.
            // Only the last count line is checked.
            host.Context().Flush(new StringWriter(), counts);
            Assert.EndsWith(" = 55", counts.ToString().Trim());

            // A file that cannot be opened fails the start; the stop still ends the input.
            var missing = new ConfFile { Configuration = new FileConfiguration { Path = path + ".missing" } }.GetInput(new ConfigSource { Handler = host });
            var target = new BufferBlock<Point<FileEntry>>();
            missing.Targets.Add(target);
            // A missing file makes Start throw. Stop must still complete the target within 5 s.
            Assert.Throws<FileNotFoundException>(() => missing.Start());
            missing.Stop();
            Assert.True(target.Completion.Wait(5000));
        }

        [Fact]
        public void RefInputHandsOnTheInputDefinedUnderItsIdAndRefusesAnUnknownOne()
        {
            var config = new ConfWaveProcessingService { Inputs = new List<ConfInput> { new ConfFile { id = "shared", Configuration = new FileConfiguration { Path = Path.GetTempFileName() } } }, Outputs = new List<ConfStreamOutputDriver>(), Modules = new List<ConfProcessingModule>() };
            var started = new ProcessingHost(config, new SystemStatus { ProcessingModules = new List<ProcessingModuleStatus>() }, new IconLicense<LicenseRequest, LicenseGrants> { Request = new LicenseRequest(), Grants = new LicenseGrants() });
            started.Start();
            var context = new ConfigSource { Handler = started };

            Assert.True(started.TryFind("shared", out var defined));
            // Same instance, not a copy: the ref hands on the input the host built under that id.
            Assert.Same(defined, new ConfInputRef { to = "shared" }.GetInput(context));
            // An unknown id throws a plain Exception. Throws checks the exact type.
            Assert.Throws<Exception>(() => new ConfInputRef { to = "nowhere" }.GetInput(context));
            started.Stop();
        }

        [Fact]
        public void SerialInputDeliversBytesFromPseudoTerminal()
        {
            var dir = HostTests.TempDir();
            // Needs socat on PATH. The two pseudo-terminals are linked, so bytes written to b come
            // out of a.
            var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/a pty,raw,echo=0,link={dir}/b");
            try
            {
                // The links appear asynchronously, so the test waits up to 5 s for b.
                for (var i = 0; i < 50 && !File.Exists(dir + "/b"); i++) Thread.Sleep(100);
                var input = Start(new ConfSerialDotNet { Configuration = new SerialPortConfiguration { PortName = dir + "/a", BaudRate = 9600, DataBits = 8 } });
                Thread.Sleep(500); // past a few read timeouts, which must not end the reader
                File.WriteAllText(dir + "/b", "serial bytes");

                Assert.Equal("serial bytes", WaitFor("serial bytes"));
                input.Stop();
            }
            finally { socat.Kill(); }
        }

        [Fact]
        public void TcpListenInputDeliversBytesOfAcceptedConnection()
        {
            var port = HostTests.FreePort();
            var input = Start(new ConfTcp { Configuration = new TcpListenConfiguration { Port = port } });
            // The client closes right after writing. Bytes sent before the close must still be
            // delivered.
            using (var client = new TcpClient("127.0.0.1", port))
                client.GetStream().Write(Encoding.ASCII.GetBytes("tcp bytes"), 0, 9);

            Assert.Equal("tcp bytes", WaitFor("tcp bytes"));
            input.Stop();
        }

        [Fact]
        public void UdpInputDeliversDatagramAfterAnEmptyOne()
        {
            var port = HostTests.FreePort();
            var input = Start(new ConfUdp { Configuration = new UdpConfiguration { Port = port } });
            using (var client = new UdpClient())
            {
                // A zero-length datagram comes first. The input must keep listening after it.
                client.Send(new byte[0], 0, "127.0.0.1", port);
                client.Send(Encoding.ASCII.GetBytes("udp bytes"), 9, "127.0.0.1", port);
            }

            Assert.Equal("udp bytes", WaitFor("udp bytes"));
            input.Stop();
        }

        [Fact]
        public void TcpConnectInputReconnectsAfterPeerCloses()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var input = Start(new ConfTcpConnect { Configuration = new TcpConnectConfiguration { Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port } });
            // The first connection is closed after "one,". The second Accept only returns if the
            // input connects again, and both connections' bytes arrive in order.
            using (var first = listener.AcceptTcpClient())
                first.GetStream().Write(Encoding.ASCII.GetBytes("one,"), 0, 4);
            using (var second = listener.AcceptTcpClient())
            {
                second.GetStream().Write(Encoding.ASCII.GetBytes("two"), 0, 3);
                Assert.Equal("one,two", WaitFor("two"));
            }
            input.Stop();
            listener.Stop();
        }

        [Fact]
        public void TcpConnectInputReconnectsAfterReadTimeout()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var watch = Stopwatch.StartNew();
            // With a 1 s read timeout, the idle connection that never sends is dropped and a new
            // connection is made.
            var input = Start(new ConfTcpConnect { Configuration = new TcpConnectConfiguration { Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, ConnectionTimeout_Seconds = 1 } });
            using (var idle = listener.AcceptTcpClient())
            using (var second = listener.AcceptTcpClient())
            {
                // The reconnect cannot come before the timeout, allowing for 0.1 s of timer slack.
                // 10 s is a generous upper bound.
                Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 10);
                second.GetStream().Write(Encoding.ASCII.GetBytes("after timeout"), 0, 13);
                Assert.Equal("after timeout", WaitFor("after timeout"));
            }
            input.Stop();
            listener.Stop();
        }

        [Fact]
        public void TcpConnectInputStopsWhileConnectIsPending()
        {
            // A backlog of one already taken leaves the input's connect pending.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start(0);
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // This client fills the backlog before any input starts, so every input's connect
            // stays pending.
            using (new TcpClient("127.0.0.1", port))
                for (var i = 0; i < 5; i++)
                {
                    var input = Start(new ConfTcpConnect { Configuration = new TcpConnectConfiguration { Host = "127.0.0.1", Port = port, ReconnectInterval_Seconds = 0.1 } });
                    // Stop runs on its own task so that a hang fails the test after 5 s instead of
                    // blocking it.
                    Assert.True(System.Threading.Tasks.Task.Run(() => input.Stop()).Wait(5000));
                }
            listener.Stop();
        }

        [Fact]
        public void SimWaveRadarRexDeliversChecksummedSentences()
        {
            var input = Start(new ConfSimWaveRadarRex());

            // The first line must parse as a whole sentence with no bytes discarded before it.
            var sentence = NmeaSentence.TryFindSentence(WaitFor("\n"), out var discarded);
            input.Stop();
            Assert.NotNull(sentence);
            Assert.Equal(0, discarded);
        }

        [Fact]
        public void InputBackupWritesRawBytesAndTimingAndForwards()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The backup writes under BaseDir/<entry name>/ using the file name format, and
            // forwards each chunk to the TCP driver.
            var backup = new DriverSetup(new InputBackupConfigurationV2
            {
                BaseDir = dir, FileNameFormat = "yyyy-MM-dd_HH'.raw'", CreateTimingFiles = true,
                Drivers = new List<ConfStreamOutputDriver> { new ConfTcpConnectStreamOutputDriver { Configuration = new TcpConnectConfiguration { Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port } } }
            }, null, host);
            // 03:04:05 UTC falls in the 03 hour file, so the name is 2024-01-02_03.raw.
            var time = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero);
            // Chunks sent back to back, as an input hands on what it reads, all reach the peer in order.
            var chunks = Enumerable.Range(0, 40).Select(i => Encoding.ASCII.GetBytes("raw" + i + ";")).ToArray();
            var sent = string.Concat(chunks.Select(Encoding.ASCII.GetString));
            using (var forwarded = listener.AcceptTcpClient())
            {
                Thread.Sleep(200);
                foreach (var chunk in chunks)
                    foreach (var target in backup.Targets)
                        target.SendAsync(new Point<FileEntry>(time, new FileEntry { Name = "in", Content = chunk })).Wait();
                // Stop and then wait for completion, so the files are flushed and the forward
                // connection closed before reading.
                backup.Stop();
                Assert.True(backup.Completion.Wait(5000));
                // ReadToEnd ends when the backup closes its side. The timeout keeps a missing
                // close from hanging the test.
                forwarded.ReceiveTimeout = 5000;
                Assert.Equal(sent, new StreamReader(forwarded.GetStream(), Encoding.ASCII).ReadToEnd());
            }

            Assert.Equal(sent, File.ReadAllText(Path.Combine(dir, "in", "2024-01-02_03.raw")));
            var timing = File.ReadAllBytes(Path.Combine(dir, "in", "2024-01-02_03.raw.timing"));
            // Timing file layout: a 0 byte, then the time as 8-byte Unix milliseconds in machine
            // byte order, then three bytes per chunk (its length, 0, 0). For example, "raw7;"
            // gives 5, 0, 0. Each chunk is 5 or 6 bytes, so its length fits one byte.
            Assert.Equal(new byte[] { 0 }.Concat(BitConverter.GetBytes(time.ToUnixTimeMilliseconds())).Concat(chunks.SelectMany(chunk => new byte[] { (byte)chunk.Length, 0, 0 })), timing);
            listener.Stop();
        }
    }
}
