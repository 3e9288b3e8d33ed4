// Stand-in for the access-control hardware: the TCP side. Listens on 127.0.0.1 only.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceStandIn
{
    public class DeviceServer
    {
        private readonly DeviceModel _model;
        private TcpListener _listener;

        public DeviceServer(DeviceModel model) { _model = model; }

        /// <summary>
        /// Starts listening; port 0 takes a free one. Returns the port.
        /// </summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            try { _listener.Stop(); } catch (SocketException) { }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            byte[] buf = new byte[70000];
            int count = 0;
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    int n;
                    while ((n = stream.Read(buf, count, buf.Length - count)) > 0)
                    {
                        count += n;
                        if (_model.IsRaw)
                        {
                            ServeRaw(stream, buf, ref count);
                            continue;
                        }
                        Request req;
                        while ((req = Frames.Parse(buf, count, _model.AgentCode)) != null)
                        {
                            Array.Copy(buf, req.Length, buf, 0, count - req.Length);
                            count -= req.Length;
                            if (req.Data == null) continue;     // not a frame, or a bad CRC: no answer
                            byte[] reply = _model.Answer(req);
                            if (reply != null) stream.Write(reply, 0, reply.Length);
                        }
                        if (count == buf.Length) count = 0;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>Raw requests (the FV-100): each whole one in buf is answered and dropped.</summary>
        private void ServeRaw(NetworkStream stream, byte[] buf, ref int count)
        {
            int length;
            while (count >= (length = _model.RawLength(buf, count)))
            {
                byte[] request = new byte[length];
                Array.Copy(buf, request, length);
                Array.Copy(buf, length, buf, 0, count - length);
                count -= length;
                byte[] reply = _model.AnswerRaw(request);
                stream.Write(reply, 0, reply.Length);
            }
        }
    }
}
