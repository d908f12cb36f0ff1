namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// The scheme a web server answered on; the upper-case names are the same values.
/// </summary>
public enum HTTPProtocol
{
    Http,
    Https,
    HTTP = Http,
    HTTPS = Https
}
