/*
 * Acts as the phone over real loopback sockets. A valid "model|id" line must fill the fields and
 * allow a reply, and a malformed line must change nothing. Closing the socket must clear
 * IsConnect. The fixture's server is shared, so tests see field values left by one another.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnboundedScreen.Script;
using Xunit;

namespace UnboundedScreen.Tests
{
    /// <summary>
    /// One server for the class: NetWork listens on its fixed port and goes on accepting phones.
    /// </summary>
    public class ServerFixture
    {
        public NetWork Net = new NetWork();

        public ServerFixture()
        {
            NetWork.GetLocalAddress();
            Net.StartServer();
        }
    }

    public class NetWorkTests : IClassFixture<ServerFixture>
    {
        readonly NetWork Net;

        public NetWorkTests(ServerFixture fixture)
        {
            Net = fixture.Net;
        }

        TcpClient ConnectPhone()
        {
            int port = int.Parse(Net.StrQRCode.Split(':')[1]);
            return new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls up to 100 × 50 ms, about five seconds. The final assert checks again, so a
            // timeout fails the test.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        static void Send(TcpClient phone, string line)
        {
            byte[] data = Encoding.UTF8.GetBytes(line + "\n");
            phone.GetStream().Write(data, 0, data.Length);
        }

        [Fact]
        public void PhoneConnectsGetsReplyAndLeaves()
        {
            Assert.Equal(NetWork.SendNetMessage, Net.StrQRCode);
            using (TcpClient phone = ConnectPhone())
            {
                Send(phone, "小米 MI 9|a1b2c3");
                WaitFor(() => Net.IsConnect);
                Assert.Equal("小米 MI 9", Net.PhoneModel);
                Assert.Equal("a1b2c3", Net.ADBID);
                Assert.Equal("127.0.0.1", Net.ClientIP);

                // ClientSendMsg writes to the connection that last sent a valid line, which is
                // this phone.
                Net.ClientSendMsg("AdbConnected");
                StreamReader reader = new StreamReader(phone.GetStream(), Encoding.UTF8);
                Assert.Equal("AdbConnected", reader.ReadLine());
            }
            WaitFor(() => !Net.IsConnect);
        }

        [Fact]
        public void LineOfAnotherFormIsIgnored()
        {
            string model = Net.PhoneModel, adbId = Net.ADBID;
            using (TcpClient phone = ConnectPhone())
            {
                Send(phone, "no separator here");
                Send(phone, "a|b|c");
                // The server closes its side once it has read every line.
                NetworkStream stream = phone.GetStream();
                // Ending the send side makes the server's ReadLine return null, so the server
                // closes. A read of 0 bytes shows that close.
                phone.Client.Shutdown(SocketShutdown.Send);
                Assert.Equal(0, stream.Read(new byte[1], 0, 1));
            }
            // Holds because no valid line came on this connection, so IsConnect keeps the false
            // value it had before.
            Assert.False(Net.IsConnect);
            Assert.Equal(model, Net.PhoneModel);
            Assert.Equal(adbId, Net.ADBID);
        }
    }
}
