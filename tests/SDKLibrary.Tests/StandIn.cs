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

        public StandIn(string model)
        {
            Model = new DeviceModel(model);
            _server = new DeviceServer(Model);
            Port = _server.Start(0);
        }

        public void Dispose() { _server.Stop(); }
    }
}
