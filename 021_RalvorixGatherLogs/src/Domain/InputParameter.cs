using Ralvorix.GatherLogs.Enums;

namespace Ralvorix.GatherLogs.Domain
{
    /// <summary>
    /// Class for all inputParameters
    /// </summary>
    internal class InputParameter
    {
        #region ClassVars
        private string _name;
        private string _inputKey;
        private string _description;
        /// <summary>
        /// Defaults to true, so every new parameter counts as selected until the caller clears it.
        /// </summary>
        private bool _isSet = true;
        private ScanItem _scanItem;
        #endregion

        #region Public properties
        /// <summary>
        /// Get or set Name of this InputParameter
        /// </summary>
        internal string Name
        {
            // These are plain pass-through accessors with no validation. Null values are accepted.
            get => this._name;
            set => this._name = value;
        }

        /// <summary>
        /// Get or set Input string for this InputParameter
        /// </summary>
        internal string InputKey
        {
            get => this._inputKey;
            set => this._inputKey = value;
        }

        /// <summary>
        /// Get or set Description for this InputParameter
        /// </summary>
        internal string Description
        {
            get => this._description;
            set => this._description = value;
        }

        /// <summary>
        /// Get or set if this InputParameter is set to true
        /// </summary>
        internal bool IsSetToScan
        {
            get => this._isSet;
            set => this._isSet = value;
        }

        /// <summary>
        /// Get or set ScanItem type for this InputParameter
        /// </summary>
        internal ScanItem ScanItem
        {
            get => this._scanItem;
            set => this._scanItem = value;
        }
        #endregion
    }
}
