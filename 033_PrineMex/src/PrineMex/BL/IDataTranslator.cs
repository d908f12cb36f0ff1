namespace PrineMex.BL;

/// <summary>
/// Shows scanned values as the configuration's translation tables name them.
/// </summary>
public interface IDataTranslator
{
    /// <summary>
    /// The name of the first serial translation whose pattern matches; else the serial itself.
    /// </summary>
    string TranslateSerial(string serial);
}
