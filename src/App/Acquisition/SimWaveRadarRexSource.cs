namespace App.Acquisition {
    using System;
    using System.Globalization;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks.Dataflow;
    using App.Recording;
    using Icon.Elements.Common;

    /// <summary>
    /// Simulated wave radar: every 250 ms posts one range sentence, $RXDST,&lt;metres&gt;,M*hh, the
    /// distance from a radar 20 m up to a sea surface made of two swells.
    /// </summary>
    public class SimWaveRadarRexSource : DataflowSourceBase {
        public SimWaveRadarRexSource(SourceRegistry registry, string topic) : base(registry, topic) {
            this.topic = topic;
        }

        public override void Start() {
            base.Start();
            // The first tick runs at once, then every 250 ms on a thread-pool thread. A tick that
            // outlasts the period can overlap the next one.
            this.timer = new Timer(this.Tick, null, 0, 250);
        }

        public override void Stop() {
            // Dispose(WaitHandle) signals only after every running tick has finished, so no
            // sentence is posted after base.Stop.
            var done = new ManualResetEvent(false);
            this.timer.Dispose(done);
            done.WaitOne();
            base.Stop();
        }

        private void Tick(object state) {
            var now = Clock.UtcNow();
            var t = now.ToUnixTimeMilliseconds() / 1000d;
            // Two swells of 9 s and 5.5 s period around 20 m, so range stays within 18 to 22 m. At
            // t = 0 both sines are 0, giving 20.000.
            var range = 20d - 1.5d * Math.Sin(2d * Math.PI * t / 9d) - 0.5d * Math.Sin(2d * Math.PI * t / 5.5d);
            var sentence = new NmeaSentence("RX", "DST", new[] { range.ToString("0.000", CultureInfo.InvariantCulture), "M" }) + "\r\n";
            // Wait blocks the timer thread until the buffer accepts or declines the point.
            this.buffer.SendAsync(new Point<FileEntry>(now, new FileEntry { Name = this.topic, Content = Encoding.ASCII.GetBytes(sentence) })).Wait();
        }

        private readonly string topic;
        private Timer timer;
    }
}
