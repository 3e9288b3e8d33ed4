using System;
using DeviceStandIn;

namespace SDKLibrary.Tests
{
    /// <summary>
    /// The device stand-in started in-process on a free port of 127.0.0.1.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string Address = "127.0.0.1";
        public const int Timeout = 2000;
        public readonly DeviceModel Model;
        public readonly int Port;
        private readonly DeviceServer _server;

        private static readonly Random Ports = new Random();

        /// <summary>
        /// Listens on a free port above 32767, where a port read as 16 bits would overflow.
        /// </summary>
        public StandIn(string model)
        {
            Model = new DeviceModel(model);
            _server = new DeviceServer(Model);
            for (int i = 0; ; i++)
            {
                try
                {
                    Port = _server.Start(Ports.Next(32768, 65536));
                    return;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    if (i == 50) throw;
                }
            }
        }

        public void Dispose() { _server.Stop(); }
    }
}
