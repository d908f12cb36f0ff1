/*
 * Holds a guest's IP addresses and single MAC address, and VmInfo keeps a list of these in Guest.
 */
using System.Collections.Generic;

namespace PrineMex.Vmware
{
    public class GuestData
    {
        private IEnumerable<string> ip_address;
        private string mac_address;

        public GuestData()
        {
        }

        /// <summary>
        /// Stores the sequence as assigned, so a lazily built sequence is evaluated again each time
        /// it is enumerated.
        /// </summary>
        public IEnumerable<string> IPAddress
        {
            get
            {
                return this.ip_address;
            }

            set
            {
                this.ip_address = value;
            }
        }

        public string MACAddress
        {
            get
            {
                return this.mac_address;
            }

            set
            {
                this.mac_address = value;
            }
        }
    }
}
