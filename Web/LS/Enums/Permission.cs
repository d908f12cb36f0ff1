using System;

namespace LS.Enums
{
    /// <summary>
    /// What a user may do. Each permission is the bit 1 &lt;&lt; n of its number n, the PermissionID
    /// that tsysRolePermissions gives a role; a combination such as viewSoftware | manageSoftwareConfiguration
    /// is held when any one of them is.
    /// </summary>
    [Flags]
    public enum Permission : long
    {
        /// <summary>Website access.</summary>
        READ = 1L << 1,
        HomePage = 1L << 2,
        Admin = 1L << 3,
        LicensePage = 1L << 4,
        Configuration = 1L << 5,
        ConfigurationWrite = 1L << 6,
        Configure = 1L << 7,
        EditRoles = 1L << 8,
        AdminsEmailActions = 1L << 9,
        RetainDatabase = 1L << 10,
        HelpdeskAgent = 1L << 11,
        AllowViewHelpdeskTickets = 1L << 12,
        EditAssets = 1L << 13,
        DeleteReport = 1L << 14,
        DeviceDataDeployment = 1L << 15,
        ManageDeploymentPackages = 1L << 16,
        ViewWidget = 1L << 17,
        Default_Manage = 1L << 18,
        viewSoftware = 1L << 19,
        manageSoftwareConfiguration = 1L << 20,

        /// <summary>Any of the permissions that change data.</summary>
        AnyEdit = ConfigurationWrite | Configure | EditRoles | EditAssets | ManageDeploymentPackages | manageSoftwareConfiguration,
    }
}
