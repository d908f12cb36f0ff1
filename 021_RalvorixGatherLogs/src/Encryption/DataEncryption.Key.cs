using System;

namespace Ralvorix.GatherLogs.Encryption
{
    internal partial class DataEncryption
    {
        /// <summary>
        /// Sets the default key. The product's own default key is not part of this source, so a key
        /// is made for each run: values encrypted with it cannot be read back by anyone.
        /// </summary>
        private void Init()
        {
            this.key = Guid.NewGuid().ToString("N");
        }
    }
}
