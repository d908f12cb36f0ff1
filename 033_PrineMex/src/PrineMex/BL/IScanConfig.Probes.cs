namespace PrineMex.BL;

// What the network probes (issue 15) ask of the configuration beside the caches.
public partial interface IScanConfig
{
    /// <summary>
    /// The name of the first manufacturer translation whose pattern matches; else the name itself
    /// (empty for none).
    /// </summary>
    string TranslateManufacturer(string manufacturer);
}
