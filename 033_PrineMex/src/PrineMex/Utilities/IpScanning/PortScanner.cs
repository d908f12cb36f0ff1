using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrineMex.Utilities.IpScanning;

/// <summary>
/// Probes the ports of one host and remembers each answer, so a port is probed once a scan.
/// </summary>
public class PortScanner
{
    private readonly string host;
    private readonly int timeout;
    private readonly ConcurrentDictionary<int, bool> tcp = new ConcurrentDictionary<int, bool>();
    private readonly ConcurrentDictionary<int, bool> udp = new ConcurrentDictionary<int, bool>();

    /// <param name="host">The host's address or name.</param>
    /// <param name="timeoutSeconds">How long a probe waits; 2 seconds when not above 0.</param>
    public PortScanner(string host, int timeoutSeconds)
    {
        this.host = host;
        timeout = (timeoutSeconds > 0 ? timeoutSeconds : 2) * 1000;
    }

    /// <summary>
    /// Probes the TCP ports not probed yet, side by side, a thread each (pool threads would wait for one another).
    /// </summary>
    public void ScanOpenPortTCP(params int[] ports)
    {
        var threads = ports.Where(p => p > 0).Distinct().Where(p => !tcp.ContainsKey(p)).Select(p => new Thread(() => CheckOpenPortTcp(p))).ToList();
        threads.ForEach(t => t.Start());
        threads.ForEach(t => t.Join());
    }

    /// <summary>
    /// Whether a TCP connection to the port is accepted.
    /// </summary>
    public bool CheckOpenPortTcp(int port) => tcp.GetOrAdd(port, p =>
    {
        try
        {
            using (var client = new TcpClient())
                return client.BeginConnect(host, p, null, null).AsyncWaitHandle.WaitOne(timeout) && client.Connected;
        }
        catch (Exception)
        {
            return false;
        }
    });

    /// <summary>
    /// Whether the UDP port answers a datagram (a DNS query for the DNS ports, an empty one
    /// otherwise); no answer, or the host's refusal, counts as closed.
    /// </summary>
    public bool CheckOpenPortUdp(int port) => udp.GetOrAdd(port, p =>
    {
        try
        {
            using (var client = new UdpClient())
            {
                client.Client.ReceiveTimeout = timeout;
                client.Connect(host, p);
                var probe = p == 53 || p == 5353 ? MdnsClient.Query("_services._dns-sd._udp.local", 12) : new byte[0];
                client.Send(probe, probe.Length);
                System.Net.IPEndPoint from = null;
                return client.Receive(ref from).Length >= 0;
            }
        }
        catch (Exception)
        {
            return false;
        }
    });

    /// <summary>
    /// The open ports found so far, as "tcp/22" and "udp/5353".
    /// </summary>
    public List<string> GetCheckedOpenPorts() =>
        tcp.Where(e => e.Value).Select(e => e.Key).OrderBy(p => p).Select(p => "tcp/" + p)
            .Concat(udp.Where(e => e.Value).Select(e => e.Key).OrderBy(p => p).Select(p => "udp/" + p)).ToList();

    /// <summary>
    /// The banner a TCP service sends when a client connects (FTP, SMTP, SSH, telnet): what
    /// arrives within the timeout; current when nothing does.
    /// </summary>
    public string GetPortHeader(string ipAddress, int port, string current)
    {
        try
        {
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(ipAddress, port).Wait(timeout)) return current;
                var stream = client.GetStream();
                stream.ReadTimeout = timeout;
                var buffer = new byte[2048];
                var read = stream.Read(buffer, 0, buffer.Length);
                return read > 0 ? Encoding.ASCII.GetString(buffer, 0, read).Trim('\0', '\r', '\n', ' ') : current;
            }
        }
        catch (Exception)
        {
            return current;
        }
    }
}
