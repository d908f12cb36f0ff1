/*
 * Holds one network device's name, MAC address, IP address and subnet mask as strings.
 * VmServerInfo keeps three lists of these, for physical, virtual and console virtual devices.
 */
namespace PrineMex.Vmware
{
    public class Network
    {
        private string device;
        private string mac;
        private string ip;
        private string subnet_mask;

        public Network()
        {
        }

        public string Device
        {
            get
            {
                return this.device;
            }

            set
            {
                this.device = value;
            }
        }

        public string Mac
        {
            get
            {
                return this.mac;
            }

            set
            {
                this.mac = value;
            }
        }

        /// <summary>
        /// Holds a single address per device, unlike GuestData.IPAddress, which holds a sequence.
        /// </summary>
        public string IpAddress
        {
            get
            {
                return this.ip;
            }

            set
            {
                this.ip = value;
            }
        }

        public string SubnetMask
        {
            get
            {
                return this.subnet_mask;
            }

            set
            {
                this.subnet_mask = value;
            }
        }
    }
}
