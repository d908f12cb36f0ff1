// Stand-in for the SnmpSharpNet library: SNMP v1 and v2c requests with a community, over UDP to the agent's port 161.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SnmpSharpNet
{
    public class SimpleSnmp
    {
        private readonly IPAddress peer;
        private readonly string community;

        /// <summary>
        /// The agent at peerName (an address or a host name), reached with community
        /// </summary>
        public SimpleSnmp(string peerName, string community)
        {
            this.community = community;
            try
            {
                peer = IPAddress.TryParse(peerName, out var a) ? a : Dns.GetHostAddresses(peerName).FirstOrDefault();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// How long a request waits for its answer, in milliseconds; a request is sent once
        /// </summary>
        public int Timeout { get; set; } = 2000;

        /// <summary>
        /// True when the agent's address is known and the community is not empty
        /// </summary>
        public bool Valid => peer != null && !string.IsNullOrEmpty(community);

        /// <summary>
        /// Sends pdu (Get, GetNext or GetBulk) and gives the bindings of the answer; null when no answer came or it holds an error status
        /// </summary>
        public Dictionary<Oid, AsnType> Get(SnmpVersion version, Pdu pdu)
        {
            if (!Valid)
            {
                return null;
            }

            try
            {
                var msg = Ber.Tlv(0x30, Ber.Int((int)version), Ber.Str(Encoding.UTF8.GetBytes(community)), pdu.Encode());
                var answer = Pdu.Decode(Ber.Seq(Ber.Read(Exchange(peer, Timeout, msg)).C)[2]);
                if (answer.ErrorStatus != SnmpConstants.ErrNoError)
                {
                    return null;
                }

                var d = new Dictionary<Oid, AsnType>();
                foreach (var vb in answer.VbList.Where(vb => !d.ContainsKey(vb.Oid)))
                {
                    d.Add(vb.Oid, vb.Value);
                }

                return d;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A v2c GetBulk from oids: the rows that follow them, in the agent's order, without the end of the MIB; null when it fails
        /// </summary>
        public Dictionary<Oid, AsnType> GetBulk(string[] oids)
        {
            var pdu = new Pdu(PduType.GetBulk);
            foreach (var oid in oids)
            {
                pdu.VbList.Add(oid);
            }

            return Get(SnmpVersion.Ver2, pdu)?.Where(e => !(e.Value is EndOfMibView)).ToDictionary(e => e.Key, e => e.Value);
        }

        /// <summary>
        /// Sends one message to the agent and waits for its answer; a SocketException when none comes in time
        /// </summary>
        internal static byte[] Exchange(IPAddress peer, int timeout, byte[] msg)
        {
            using (var udp = new UdpClient(peer.AddressFamily))
            {
                udp.Client.ReceiveTimeout = timeout;
                udp.Send(msg, msg.Length, new IPEndPoint(peer, 161));
                var from = new IPEndPoint(IPAddress.Any, 0);
                return udp.Receive(ref from);
            }
        }
    }
}
