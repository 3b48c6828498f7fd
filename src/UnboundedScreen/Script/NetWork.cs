using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnboundedScreen.Script
{
    /// <summary>
    /// The program's own TCP server that the phone's app connects to. The phone sends one UTF-8
    /// line "MODEL|ADBID" (ADBID is the word null when it does not know its adb serial) and gets
    /// "AdbConnected" back once adb is connected.
    /// </summary>
    public class NetWork
    {
        //本程序的端口（adb使用6544）
        const int Port = 6543;
        /// <summary>"ip:port" of this PC, shown for typing into the phone's app.</summary>
        public static string SendNetMessage;
        public string StrQRCode;
        public string PhoneModel;
        public string ADBID;
        public string ClientIP;
        public volatile bool IsConnect;
        TcpClient Client;

        //获取本机局域网IPv4地址
        public static void GetLocalAddress()
        {
            IPAddress ip = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
            SendNetMessage = ip + ":" + Port;
        }

        /// <summary>
        /// Listens on all addresses; each phone is read on its own background thread, and the
        /// next phone can connect after one leaves.
        /// </summary>
        public void StartServer()
        {
            StrQRCode = SendNetMessage;
            TcpListener listener = new TcpListener(IPAddress.Any, Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Receive(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        void Receive(TcpClient client)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split('|');
                    if (parts.Length != 2)
                    {
                        continue;
                    }
                    PhoneModel = parts[0];
                    ADBID = parts[1];
                    ClientIP = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    Client = client;
                    IsConnect = true;
                }
            }
            catch (IOException) { }
            client.Close();
            //只有手机的连接断开才算断开
            if (Client == client)
            {
                IsConnect = false;
            }
        }

        public void ClientSendMsg(string msg)
        {
            byte[] data = Encoding.UTF8.GetBytes(msg + "\n");
            Client.GetStream().Write(data, 0, data.Length);
        }
    }
}
