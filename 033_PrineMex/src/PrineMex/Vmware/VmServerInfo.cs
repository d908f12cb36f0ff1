/*
 * Holds the data collected about one host: identity and hardware text, BIOS date, disks, DNS
 * servers, gateway, three lists of network devices, the virtual machines it runs as VmInfo
 * objects, identifier strings, CPU and adapter counts, and an uptime value. It has no logic of its
 * own. The constructor sets nothing, so every list, array and string starts null, the int counts
 * and Uptime start at 0, and BIOSDate starts null. A caller must assign each list before adding to
 * it.
 */
using System;
using System.Collections.Generic;

namespace PrineMex.Vmware
{
    public class VmServerInfo
    {
        private string hostname;
        private string fullname;
        private string model;
        private string manufacturer;
        private string serial_number;
        private string biosversion;
        /// <summary>
        /// Nullable, so a host with no known BIOS date keeps null instead of DateTime.MinValue.
        /// </summary>
        private DateTime? biosdate;
        private string totalmemory;
        private string processor;
        private List<Disk> disks;
        /// <summary>
        /// A plain array, so its length is fixed once assigned. Changing the number of entries
        /// means replacing the whole array.
        /// </summary>
        private string[] dns;
        private string defaultgateway;
        /// <summary>
        /// The three device lists share the Network type and are kept apart only by which property
        /// holds them.
        /// </summary>
        private List<Network> physical_network_devices;
        private List<Network> virtual_network_devices;
        private List<Network> console_virtual_devices;
        /// <summary>
        /// Each VmInfo carries its own Disks and Guest lists, separate from this host's Disks.
        /// </summary>
        private List<VmInfo> vms;
        /// <summary>
        /// The getter returns the same list instance that was assigned, so changes made through it
        /// change the stored list.
        /// </summary>
        private List<string> identifierInfo;

        public VmServerInfo()
        {
        }

        public string Hostname
        {
            get
            {
                return this.hostname;
            }

            set
            {
                this.hostname = value;
            }
        }

        public string Fullname
        {
            get
            {
                return this.fullname;
            }

            set
            {
                this.fullname = value;
            }
        }

        public string Model
        {
            get
            {
                return this.model;
            }

            set
            {
                this.model = value;
            }
        }

        public string Manufacturer
        {
            get
            {
                return this.manufacturer;
            }

            set
            {
                this.manufacturer = value;
            }
        }

        public string Serial
        {
            get
            {
                return this.serial_number;
            }

            set
            {
                this.serial_number = value;
            }
        }

        public string BIOS
        {
            get
            {
                return this.biosversion;
            }

            set
            {
                this.biosversion = value;
            }
        }

        public DateTime? BIOSDate
        {
            get
            {
                return this.biosdate;
            }

            set
            {
                this.biosdate = value;
            }
        }

        public string TotalMemory
        {
            get
            {
                return this.totalmemory;
            }

            set
            {
                this.totalmemory = value;
            }
        }

        public string Processor
        {
            get
            {
                return this.processor;
            }

            set
            {
                this.processor = value;
            }
        }

        public List<Disk> Disks
        {
            get
            {
                return this.disks;
            }

            set
            {
                this.disks = value;
            }
        }

        public string[] DNS
        {
            get
            {
                return this.dns;
            }

            set
            {
                this.dns = value;
            }
        }

        public string DefaultGateway
        {
            get
            {
                return this.defaultgateway;
            }

            set
            {
                this.defaultgateway = value;
            }
        }

        public List<Network> PhysicalNetworkDevices
        {
            get
            {
                return this.physical_network_devices;
            }

            set
            {
                this.physical_network_devices = value;
            }
        }

        public List<Network> VirtualNetworkDevices
        {
            get
            {
                return this.virtual_network_devices;
            }

            set
            {
                this.virtual_network_devices = value;
            }
        }

        public List<Network> ConsoleVirtualDevices
        {
            get
            {
                return this.console_virtual_devices;
            }

            set
            {
                this.console_virtual_devices = value;
            }
        }

        public List<VmInfo> VMs
        {
            get
            {
                return this.vms;
            }

            set
            {
                this.vms = value;
            }
        }

        public List<string> IdentifierInfo
        {
            get
            {
                return this.identifierInfo;
            }

            set
            {
                this.identifierInfo = value;
            }
        }

        /// <summary>
        /// Auto-properties, unlike the other members, which use explicit backing fields. Each
        /// defaults to 0 when not set.
        /// </summary>
        public int numCpuCores { get; set; }

        public int numCpuPkgs { get; set; }

        public int numCpuThreads { get; set; }

        public int numHBAs { get; set; }

        public int numNics { get; set; }

        /// <summary>
        /// A public field, not a property, so code that reads only properties through reflection
        /// will not see it. Nothing here fixes its unit.
        /// </summary>
        public long Uptime;
    }
}
