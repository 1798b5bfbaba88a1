using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace JALMEZA.Gaming.Tests
{
    /// <summary>
    /// Starts the stand-in scoreboard on a free loopback port and points the library at it through the proxy setting
    /// </summary>
    public class ScoreboardFixture : IDisposable
    {
        private readonly Process Server;

        public ScoreboardFixture()
        {
            int Port = FreePort();
            Server = Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "ScoreboardServer.dll") +
                " --urls http://127.0.0.1:" + Port + " --Logging:LogLevel:Default=Warning");

            // Wait until the server accepts connections: up to 300 tries, 100 ms apart, about 30 s
            // in all. After that the SocketException escapes and the fixture fails.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", Port).Dispose();
                    break;
                }
                catch (SocketException) when (i < 300)
                {
                    Thread.Sleep(100);
                }
            }

            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        }

        /// <summary>
        /// A loopback port that nothing listens on
        /// </summary>
        public static int FreePort()
        {
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            // Stopping frees the port so that the server started next can bind it.
            Listener.Stop();
            return Port;
        }

        public void Dispose()
        {
            Server.Kill();
        }
    }
}
