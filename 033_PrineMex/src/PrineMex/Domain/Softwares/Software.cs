using System;
using System.Collections.Generic;

namespace PrineMex.Domain.Softwares;

/// <summary>
/// A software title installed on an asset (tblSoftware), with its title (tblSoftwareUni).
/// </summary>
public class Software
{
    public int AssetId { get; set; }
    public int SoftwareUniId { get; set; }
    public SoftwareUni SoftwareUni { get; set; }
    public string SoftwareVersion { get; set; }
    public string InstallLocation { get; set; }
    public DateTime? InstallDate { get; set; }
    public long? CatalogSoftwareId { get; set; }
    public bool? Is32Bit { get; set; }
    public bool CurrentUser { get; set; }
    public bool MSI { get; set; }
    public bool MsStore { get; set; }
    public DateTime LastChanged { get; set; }

    /// <summary>
    /// Whether the named property holds another value in the other record.
    /// </summary>
    public bool HasPropertyChanged<T>(Software other, string propertyName)
    {
        var property = typeof(Software).GetProperty(propertyName);
        return !EqualityComparer<T>.Default.Equals((T)property.GetValue(this), (T)property.GetValue(other));
    }
}

/// <summary>
/// A software title (tblSoftwareUni): name, publisher and the operating system it is for.
/// </summary>
public class SoftwareUni
{
    public int Id { get; set; }
    public string SoftwareName { get; set; }
    public string SoftwarePublisher { get; set; }
    public string ApplicationId { get; set; }

    /// <summary>
    /// An <see cref="Enums.OsType"/> as its number.
    /// </summary>
    public int OSType { get; set; }

    public int Approved { get; set; }
    public DateTime Added { get; set; }
}

/// <summary>
/// A change to an asset's software (tblSoftwareHist): added or removed, by Action.
/// </summary>
public class SoftwareHistory
{
    public int AssetId { get; set; }
    public int SoftwareId { get; set; }
    public string SoftwareVersion { get; set; }
    public DateTime? InstallDate { get; set; }
    public bool CurrentUser { get; set; }
    public bool MSI { get; set; }
    public bool MsStore { get; set; }
    public int Action { get; set; }
}
