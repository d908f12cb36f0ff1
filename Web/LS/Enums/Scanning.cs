using System.ComponentModel;

namespace LS.Enums
{
    /// <summary>
    /// The kinds of scanning target: the number is the one the add form posts (ScanningTarget) and
    /// the targets list gives each row (rel).
    /// </summary>
    public enum ScanningTargetType
    {
        ActiveDirectoryDomain = 1, Workgroup = 2, IpRange = 3, AssetGroup = 4, AssetType = 5, Report = 6, WindowsComputer = 7,
        AdComputerPath = 8, AdUserPath = 9, EventlogComputer = 10, EventlogAdPath = 11, Aws = 12, Office365 = 13, Azure = 14,
        Intune = 15, ChromeOs = 16, AirWatch = 17, Sccm = 18, Office365V2 = 19, IntuneV2 = 20, AzureAd = 21,
        AzureAccessToken, GoogleAccessToken, VmwareHost, VmwareCluster, VmwareVCenter, AwsHostAccessToken, AzureApiTest,
        MicrosoftEntraIdAccessToken, MicrosoftInforAccessToken,
    }

    /// <summary>
    /// How a new Microsoft cloud credential signs in.
    /// </summary>
    public enum AuthenticationType
    {
        [Description("Client secret")] ClientSecret = 1,
        [Description("Certificate")] Certificate = 2,
    }

    /// <summary>
    /// The features a licence must open; FeatureError.aspx?feature=N says that it does not.
    /// </summary>
    public enum GatedFeature
    {
        [Description("Scanning targets")] ScanningTargets = 13,
    }

    /// <summary>
    /// The information blocks InfoBlock.aspx shows by type=N.
    /// </summary>
    public enum InfoBlockType
    {
        ScanningExclusions = 1,
    }

    /// <summary>
    /// The help texts that the pages' help icons name.
    /// </summary>
    public enum HelpText
    {
        LdapConfigurations = 1,
    }
}
