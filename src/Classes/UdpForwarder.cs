using System.Net;
using System.Net.Sockets;

namespace TeamTelemetry_F1_2022.Classes
{
    // Sends received datagrams on, unchanged, to one address; the socket stays open and the
    // end point is only made again when the address or port changes
    public class UdpForwarder
    {
        private readonly UdpClient client = new UdpClient();
        private IPEndPoint? endPoint;
        private string address = "";
        private int port;

        public void Send(byte[] data, int length, string toAddress, int toPort)
        {
            if (toAddress != address || toPort != port)
            {
                address = toAddress;
                port = toPort;
                endPoint = null;
                if (!IPAddress.TryParse(toAddress, out IPAddress? ip))
                {
                    ip = System.Array.Find(Dns.GetHostAddresses(toAddress), a => a.AddressFamily == AddressFamily.InterNetwork);
                }
                if (ip != null && toPort > 0 && toPort <= 65535) endPoint = new IPEndPoint(ip, toPort);
            }
            if (endPoint != null) client.Send(data, length, endPoint);
        }
    }
}
