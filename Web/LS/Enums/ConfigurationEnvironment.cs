namespace LS.Enums
{
    /// <summary>
    /// The vendor's environment the installation works with (LS.Utility.EnvironmentHelper).
    /// </summary>
    public enum ConfigurationEnvironment
    {
        Production,
        Staging
    }
}
