using System;

namespace PrineMex.Domain.ActiveDirectory;

/// <summary>
/// An Active Directory user as stored (tblADusers).
/// </summary>
public class AdUser
{
    public string Username { get; set; }
    public string Userdomain { get; set; }
}

/// <summary>
/// An Active Directory group as stored (tblADGroups), with its directory object.
/// </summary>
public class AdGroup
{
    public string Name { get; set; }
    public AdObject AdObject { get; set; }
}

/// <summary>
/// A directory object as stored (tblADObjects).
/// </summary>
public class AdObject
{
    public string Domain { get; set; }
    public string SamAccountName { get; set; }
}

/// <summary>
/// An extra directory attribute of an object, by type (tblADObjectProperties).
/// </summary>
public class AdProperty
{
    public int AdObjectId { get; set; }
    public int TypeId { get; set; }
    public string Value { get; set; }
    public DateTime LastChanged { get; set; }
}

/// <summary>
/// A BitLocker recovery key read from a computer's directory object.
/// </summary>
public class BitLockerRecoveryKey
{
    public int AdObjectId { get; set; }
    public string RecoveryGuid { get; set; }
    public string VolumeGuid { get; set; }
    public string RecoveryPassword { get; set; }
    public DateTime? Created { get; set; }
}

/// <summary>
/// A directory group whose members may use the website (tblWebsiteAdGroups).
/// </summary>
public class WebsiteAdGroup
{
    public string GroupName { get; set; }
    public bool UacIssues { get; set; }
    public bool WebsiteAccess { get; set; }
    public bool FoundDuringLastScan { get; set; }
    public DateTime LastChanged { get; set; }
}
