using Microsoft.Win32;

namespace Ralvorix.Scanning.Windows.AzureAd;

public interface IAzureAdScanning
{
    bool IsAzureAdJoined();
}

/// <summary>
/// Whether this machine is joined to Azure AD: Windows keeps the join under
/// HKLM\SYSTEM\CurrentControlSet\Control\CloudDomainJoin\JoinInfo (one key per join).
/// </summary>
public class AzureAdScanning : IAzureAdScanning
{
    public bool IsAzureAdJoined()
    {
        using var joinInfo = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\CloudDomainJoin\JoinInfo");
        return joinInfo?.SubKeyCount > 0;
    }
}
