namespace PrineMex.BL.Echo.Enums;

/// <summary>
/// The form values of an agent's request to the listener, and of its answer.
/// </summary>
public enum RequestParam
{
    Action,
    CompanyKey,
    AssetKey,
    ClientVersion,
    OperatingSystem,
    Status,
}

/// <summary>
/// What an agent asks the listener for (the value of Action): None when it names nothing, Unknown
/// when it names no action of these.
/// </summary>
public enum RequestAction
{
    None,
    Unknown,
    NotSet,
    NoAction,
    Error,
    GetAssetStatus,
    GetConfig,
    GetInstallerFile,
    SendFile,
}

/// <summary>
/// The files of a request (the agent's scan) and of an answer.
/// </summary>
public enum RequestFile
{
    scanFile,
    Config,
    ConfigV2,
    AgentDll,
}

/// <summary>
/// The kind of computer an agent's JSON scan describes.
/// </summary>
public enum ScanResultType
{
    Windows,
    Linux,
    Mac,
}
