using System;
using SDKLibrary.CommunicateTools;

namespace SdkClockExample
{
    /// <summary>
    /// Opens a channel to a controller, sets its clock to now, reads it back and closes.
    /// SdkClockExample [address] [port] [node]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            // int.Parse throws on an argument that is not a number; nothing here catches it.
            int port = args.Length > 1 ? int.Parse(args[1]) : 4001;
            int node = args.Length > 2 ? int.Parse(args[2]) : 1;

            uint handle = 0;
            int result = SYRANOR2400DLL.OpenChannel(address, port, ref handle);
            if (result != 0)
            {
                Console.WriteLine("cannot open {0}:{1}, error {2}", address, port, result);
                return 1;
            }
            result = CECU680DLL.SetDateTime(node, DateTime.Now, handle, 3000);
            DateTime clock = DateTime.MinValue;
            if (result == 0)
                result = CECU680DLL.GetDateTime(node, ref clock, handle, 3000);
            // Once the open has succeeded, the channel is closed whether set and read worked or
            // not.
            SYRANOR2400DLL.CloseChannel(handle);

            Console.WriteLine(result == 0 ? "device clock: " + clock.ToString("yyyy/MM/dd HH:mm:ss") : "error " + result);
            return result == 0 ? 0 : 1;
        }
    }
}
