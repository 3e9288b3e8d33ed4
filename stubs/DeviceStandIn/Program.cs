// Stand-in for the access-control hardware (door controllers, fingerprint modules): a TCP server
// on 127.0.0.1 that plays one device model from state kept in memory.
using System;
using System.Collections.Generic;

namespace DeviceStandIn
{
    public static class Program
    {
        /// <summary>
        /// DeviceStandIn --model HTA|ECU680|FM800|RAC340|AGC|HDE200|FV100 --port 4001
        ///   [--version TEXT] [--nodes 1,2] [--agent 010203] [--event CARDID]... [--key 32 HEX DIGITS]
        /// </summary>
        public static int Main(string[] args)
        {
            DeviceModel model = null;
            int port = 4001;
            List<string> events = new List<string>();
            string version = null, nodes = null, agent = null, key = null, modelName = "HTA";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--model": modelName = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--version": version = args[i + 1]; break;
                    case "--nodes": nodes = args[i + 1]; break;
                    case "--agent": agent = args[i + 1]; break;
                    case "--event": events.Add(args[i + 1]); break;
                    case "--key": key = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            model = new DeviceModel(modelName);
            if (version != null) model.Version = version;
            if (nodes != null) model.Nodes = Array.ConvertAll(nodes.Split(','), int.Parse);
            if (agent != null) model.AgentCode = Frames.Hex(agent);
            if (key != null) model.FvKey = Frames.Hex(key);
            foreach (string card in events) model.AddEvent(card, true);

            DeviceServer server = new DeviceServer(model);
            port = server.Start(port);
            Console.WriteLine("{0} stand-in listening on 127.0.0.1:{1}; Ctrl+C stops it", modelName, port);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
