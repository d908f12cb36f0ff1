/*
 * Plain holder for one disk's name, URL, total space and free space, used in the Disks lists of
 * VmInfo and VmServerInfo. Every value is a string that is set and read without checks.
 */
namespace PrineMex.Vmware
{
    public class Disk
    {
        private string name;
        private string url;
        private string total_space;
        private string free_space;

        public Disk()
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

        public string URL
        {
            get
            {
                return this.url;
            }

            set
            {
                this.url = value;
            }
        }

        /// <summary>
        /// Space values are kept as text with no unit or number parsing here, so comparing
        /// TotalSpace with FreeSpace is left to the caller.
        /// </summary>
        public string TotalSpace
        {
            get
            {
                return this.total_space;
            }

            set
            {
                this.total_space = value;
            }
        }

        public string FreeSpace
        {
            get
            {
                return this.free_space;
            }

            set
            {
                this.free_space = value;
            }
        }
    }
}
