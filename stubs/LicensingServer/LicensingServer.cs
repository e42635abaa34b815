// Stand-in for the licensing service that App.Signing.LicensingClient calls: it refuses every request
// with 403 Forbidden, so no licence can be had from it.
// Run: LicensingServer.exe <prefix from LicensingServerUrl in RawWaveHost.exe.config>
using System.Net;
using System.Threading;

namespace Stubs
{
    public class LicensingServer
    {
        readonly HttpListener _listener = new HttpListener();

        public LicensingServer(string prefix) { _listener.Prefixes.Add(prefix); }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop() => _listener.Close();

        void Serve()
        {
            while (_listener.IsListening)
            {
                var context = _listener.GetContext();
                context.Response.StatusCode = 403;
                context.Response.Close();
            }
        }

        static void Main(string[] args)
        {
            new LicensingServer(args[0]).Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
