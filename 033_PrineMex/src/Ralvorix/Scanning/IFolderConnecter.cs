using System.Security;
using PrineMex.Domain.Scanning;

namespace Ralvorix.Scanning;

/// <summary>
/// Connections to a remote share (FolderConnecter): a result code of the networking API, 0 on success.
/// </summary>
public interface IFolderConnecter
{
    int Connect(string remotePath, string userName, SecureString password, string assetName);

    int Connect(IScanningAsset myScanningAsset);

    string FailErrorMsg(int errorValue);

    void Dispose(string path);
}
