/*
 * Checks that the current user holds the deployment-package permission, then lets
 * PackageShares.Load fill the share row, empty-password flag and IP location row through ref
 * arguments.
 */
using System;
using System.Data;
using LS;
using LS.CF;
using LS.Enums;
using Permission = LS.Enums.Permission;

public partial class deployment_PackageShareActions : NoViewStatePage
{
    public DataRow PackageShare;
    public bool PasswordEmpty;
    public DataRow CurrentIPLocation;

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(Permission.ManageDeploymentPackages);
        PackageShares.Load(ref PackageShare, ref PasswordEmpty, ref CurrentIPLocation);
    }
}
