namespace Ralvorix.Scanning.DataSource;

/// <summary>
/// A machine that a scan reads by running commands on it (an SSH session).
/// </summary>
public interface IDataSource
{
    /// <summary>
    /// What the command wrote to its standard output.
    /// </summary>
    string ExecuteCommand(string command);
}
