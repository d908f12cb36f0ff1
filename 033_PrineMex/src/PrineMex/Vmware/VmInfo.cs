/*
 * Holds what is known about one virtual machine: text and number properties, lists of its disks
 * and guest data, and three byte codes for the state of its tools. The codes have private setters
 * and are set only by the three set methods. Each method lowercases and trims the given text and
 * maps each known word to a small number, with 0 for anything unrecognised. All three codes start
 * at 0 until their method is called.
 */
using System;
using System.Collections.Generic;

namespace PrineMex.Vmware
{
    public class VmInfo
    {
        private string name;
        private string ip_address;
        /// <summary>
        /// Running state is stored as text, not as a bool, and nothing here parses it.
        /// </summary>
        private string is_running;
        private string total_memory;
        private int? cpu_count;
        private string tools_version;
        private List<Disk> disks;
        private List<GuestData> guest;

        public VmInfo()
        {
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string IPAddress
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

        public string IsRunning
        {
            get
            {
                return this.is_running;
            }

            set
            {
                this.is_running = value;
            }
        }

        public string TotalMemory
        {
            get
            {
                return this.total_memory;
            }

            set
            {
                this.total_memory = value;
            }
        }

        /// <summary>
        /// Nullable, so an unset count stays null and can be told apart from a count of 0.
        /// </summary>
        public int? CpuCount
        {
            get
            {
                return this.cpu_count;
            }

            set
            {
                this.cpu_count = value;
            }
        }

        public byte ToolsRunningStatus { get; private set; }

        public byte ToolsStatus { get; private set; }

        public byte toolsVersionStatus { get; private set; }

        public string ToolsVersion
        {
            get
            {
                return this.tools_version;
            }

            set
            {
                this.tools_version = value;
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

        public List<GuestData> Guest
        {
            get
            {
                return this.guest;
            }

            set
            {
                this.guest = value;
            }
        }

        /// <summary>
        /// Example: " ToolsOK " becomes "toolsok" and sets 3. A null value throws
        /// NullReferenceException from ToLower before any code is set.
        /// </summary>
        public void setToolsStatus(string value)
        {
            switch (value.ToLower().Trim())
            {
                case "toolsnotinstalled": this.ToolsStatus = 1; break;
                case "toolsnotrunning": this.ToolsStatus = 2; break;
                case "toolsok": this.ToolsStatus = 3; break;
                case "toolsold": this.ToolsStatus = 4; break;
                default: this.ToolsStatus = 0; break;
            }
        }

        /// <summary>
        /// An unmatched value resets the code to 0 rather than keeping the one set earlier.
        /// </summary>
        public void setToolsRunningStatus(string value)
        {
            switch (value.ToLower().Trim())
            {
                case "guesttoolsexecutingscripts": this.ToolsRunningStatus = 1; break;
                case "guesttoolsnotrunning": this.ToolsRunningStatus = 2; break;
                case "guesttoolsrunning": this.ToolsRunningStatus = 3; break;
                default: this.ToolsRunningStatus = 0; break;
            }
        }

        /// <summary>
        /// Writes toolsVersionStatus, the lower-case-named property, with codes 1 to 4, and calling
        /// it again overwrites the earlier code.
        /// </summary>
        public void setToolsVersionStatus(string value)
        {
            switch (value.ToLower().Trim())
            {
                case "guesttoolscurrent": this.toolsVersionStatus = 1; break;
                case "guesttoolsneedupgrade": this.toolsVersionStatus = 2; break;
                case "guesttoolsnotinstalled": this.toolsVersionStatus = 3; break;
                case "guesttoolsunmanaged": this.toolsVersionStatus = 4; break;
                default: this.toolsVersionStatus = 0; break;
            }
        }
    }
}
