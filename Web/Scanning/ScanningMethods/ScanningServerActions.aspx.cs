using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LS;
using LS.Models;
using LS.Models.AWS;

/// <summary>
/// What the compiled ScanningServerActions page (030_ASP) writes into its add-target form: the asset
/// groups, asset types and reports to scan, the stored AWS and Microsoft cloud credentials (those that
/// such targets use), the AWS regions and the schedule's default time. The page's actions come first
/// (LS.CF.ScanningServerActions.Act), each answering and ending the request.
/// </summary>
public partial class Scanning_ScanningMethods_ScanningServerActions : System.Web.SessionState.IRequiresSessionState
{
    protected DataTable assetGroups;
    protected DataTable AssetTypes;
    protected DataTable Reports;
    protected List<Credential> AwsCredentials;
    protected List<Credential> MicrosoftCloudServiceCredentials;
    protected List<AwsRegion> AwsRegions;
    protected DateTime DefaultScanDateTime = DateTime.Today.AddHours(12);

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.Default_Manage);
        LS.CF.ScanningServerActions.Act(Request["action"]);
        assetGroups = DB.ExecuteDataset("SELECT AssetGroupID, AssetGroup FROM tblAssetGroups ORDER BY AssetGroup");
        AssetTypes = DB.ExecuteDataset("SELECT AssetType, AssetTypename, AssetTypeIcon10 AS Icon FROM tsysAssetTypes ORDER BY AssetTypename");
        Reports = DB.ExecuteDataset("SELECT ReportQuery AS Reportquery, Reporttitle AS ReportName FROM tsysreports ORDER BY Reporttitle");
        AwsCredentials = Credentials("tsysAwsScanningRegionCredentials");
        MicrosoftCloudServiceCredentials = Credentials("tsysO365V2ScanningTargetCredentials", "tsysIntuneV2ScanningTargetCredentials", "tsysAzureAdScanningTargetCredentials");
        AwsRegions = DB.ExecuteDataset("SELECT RegionId, Name, Icon FROM tsysAwsRegions ORDER BY Name").AsEnumerable()
            .Select(r => new AwsRegion { RegionId = r.Field<string>("RegionId"), Name = r.Field<string>("Name"), Icon = r.Field<string>("Icon") }).ToList();
    }

    private static List<Credential> Credentials(params string[] links)
    {
        return DB.ExecuteDataset("SELECT CredID, Credname FROM tsysCredentials WHERE CredID IN (" + string.Join(" UNION ", links.Select(l => "SELECT CredID FROM " + l)) + ") ORDER BY Credname").AsEnumerable()
            .Select(r => new Credential { CredId = r.Field<int>("CredID"), CredName = r.Field<string>("Credname") }).ToList();
    }
}
