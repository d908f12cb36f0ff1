namespace Ralvorix.GatherLogs.Encryption
{
    /// <summary>
    /// Class to decrypt the .config file
    /// </summary>
    internal partial class XTea
    {
        #region ClassVars

        /// <summary>
        /// These static fields are shared by every XTea instance.
        /// </summary>
        private static uint _key;
        private static uint key0;
        #endregion

        #region Constructor

        internal XTea()
        {
        }
        #endregion
    }
}
