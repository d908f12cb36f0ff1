using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace PrineMex.IpScanning.Protocols
{
    public static class Telnet
    {
        /// <summary>
        /// The text a telnet server sends before the login (its banner and prompt): its option
        /// requests are refused (DO gets WONT, WILL gets DONT) and left out; what arrives within
        /// 3 seconds, empty when nothing does.
        /// </summary>
        public static string GetTelnetBanner(string ipAddress, int port)
        {
            var text = new StringBuilder();
            try
            {
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(ipAddress, port).Wait(3000)) return "";
                    var stream = client.GetStream();
                    stream.ReadTimeout = 3000;
                    var buffer = new byte[1024];
                    for (int read, round = 0; round < 10 && (read = stream.Read(buffer, 0, buffer.Length)) > 0; round++)
                    {
                        var reply = new List<byte>();
                        for (var i = 0; i < read; i++)
                        {
                            if (buffer[i] != 255) { text.Append((char)buffer[i]); continue; }
                            if (i + 2 < read && (buffer[i + 1] == 251 || buffer[i + 1] == 253)) reply.AddRange(new byte[] { 255, (byte)(buffer[i + 1] == 253 ? 252 : 254), buffer[i + 2] });
                            i += buffer[i + 1] >= 251 ? 2 : 1;
                        }
                        if (reply.Count > 0) stream.Write(reply.ToArray(), 0, reply.Count);
                    }
                }
            }
            catch (Exception)
            {
            }
            return text.ToString().Trim('\0', '\r', '\n', ' ');
        }
    }
}
