// Stand-in for the ngrok internet tunnel program (an outside service that cannot run here).
// Started by Hosting.NgrokTunnelRunner as "ngrok.exe http <port> --log stdout [--authtoken <t>]",
// it prints one log line with its forwarding address for the local port, in the form the
// runner's regex reads (url=...), and then runs until it is stopped. It forwards nothing: the
// address it prints is the local port's own address.
using System;
using System.Threading;

namespace NgrokStub
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine("lvl=info msg=\"started tunnel\" url=http://localhost:" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
