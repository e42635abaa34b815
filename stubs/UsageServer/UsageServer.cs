// Stand-in for the licence usage server that App.Signing.UsageSpool posts to: it accepts the deflated
// JSON batches, stores each record as one JSON line in a file, and answers 200 OK as the spool expects.
// Run: UsageServer.exe <prefix from UsageServerUrl in RawWaveHost.exe.config> <store file>
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class UsageServer
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _storeFile;

        public UsageServer(string prefix, string storeFile)
        {
            _listener.Prefixes.Add(prefix);
            _storeFile = storeFile;
        }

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
                using (var reader = new StreamReader(new DeflateStream(context.Request.InputStream, CompressionMode.Decompress)))
                {
                    foreach (var record in JObject.Parse(reader.ReadToEnd())["records"])
                        File.AppendAllText(_storeFile, record.ToString(Newtonsoft.Json.Formatting.None) + "\n");
                }
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }

        static void Main(string[] args)
        {
            new UsageServer(args[0], args[1]).Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
