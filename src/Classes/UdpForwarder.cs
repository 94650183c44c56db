using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace TeamTelemetry_F1_2022.Classes
{
    // Sends received datagrams on, unchanged, to one address; the socket stays open and the
    // target is only made again when the address or a port changes (no allocation per packet).
    // A target that is this machine's own receive port is never sent to: it would loop.
    public class UdpForwarder
    {
        private readonly UdpClient client = new UdpClient();
        private SocketAddress? target;
        private string address = "";
        private int port, ownPort;

        public void Send(byte[] data, int length, string toAddress, int toPort, int receivePort)
        {
            if (toAddress != address || toPort != port || receivePort != ownPort)
            {
                address = toAddress;
                port = toPort;
                ownPort = receivePort;
                target = null;
                if (!IPAddress.TryParse(toAddress, out IPAddress? ip))
                {
                    ip = Array.Find(Dns.GetHostAddresses(toAddress), a => a.AddressFamily == AddressFamily.InterNetwork);
                }
                if (ip != null && toPort > 0 && toPort <= IPEndPoint.MaxPort && !(toPort == receivePort && IsThisMachine(ip))) target = new IPEndPoint(ip, toPort).Serialize();
            }
            if (target != null) client.Client.SendTo(data.AsSpan(0, length), SocketFlags.None, target);
        }

        private static bool IsThisMachine(IPAddress ip) => IPAddress.IsLoopback(ip) || ip.Equals(IPAddress.Any) ||
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.GetIPProperties().UnicastAddresses.Any(u => u.Address.Equals(ip)));
    }
}
