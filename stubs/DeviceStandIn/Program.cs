// Stand-in program: dotnet run --project stubs/DeviceStandIn -- <link-path> <script>
// Answers requests on <link-path> (its end of a socat pty pair) from <script> until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DeviceStandIn <link-path> <script>");
                return 2;
            }
            using (new ScriptedDevice(args[0], File.ReadAllLines(args[1])))
            {
                Console.WriteLine("DeviceStandIn: answering on " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
