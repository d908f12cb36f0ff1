/*
 * Page that lists scanning targets. Page_Load passes every public state field by ref to
 * LS.CF.ScanningTargets.Load, which fills them for the markup. The license object is read from the
 * cache whenever a page instance is created. ConvertChecked and ConvertDisabled turn a stored
 * string into HTML attribute text. Both rely on ConvertBoolean, which treats any string that does
 * not parse as a boolean as false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using LS.Controllers;
using LS.Enums;

public class Scanning_ScanningMethods_ScanningTargets : Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
{

    // Primary database tables, queries, and common variables
    public string Scanserver;
    public DataTable Targets;
    public int enabled, type;
	public string target, description;
    public int selected, page, amount;

    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
    protected ASP.global_asax ApplicationInstance { get { return (ASP.global_asax)Context.ApplicationInstance; } }

    // Initially get license checker
    public LS.License LsLicense = (LS.License)CacheController.GetFromCache(CacheItem.License);

    /// <summary>
    /// Holds nine target types. The readonly modifier stops only reassignment of the field, not
    /// changes to the list's contents.
    /// </summary>
    public readonly List<ScanningTargetType> FeatureGatedTargets = new List<ScanningTargetType> {
        ScanningTargetType.AzureAccessToken,
        ScanningTargetType.GoogleAccessToken,
        ScanningTargetType.VmwareHost,
        ScanningTargetType.VmwareCluster,
        ScanningTargetType.VmwareVCenter,
        ScanningTargetType.AwsHostAccessToken,
        ScanningTargetType.AzureApiTest,
        ScanningTargetType.MicrosoftEntraIdAccessToken,
        ScanningTargetType.MicrosoftInforAccessToken
    };

    protected void Page_Load(object sender, EventArgs e)
    {
        LS.CF.ScanningTargets.Load(sender, e, ref Scanserver, ref Targets, ref enabled, ref type, ref target, ref description, ref selected, ref page, ref amount);
    }

    /// <summary>
    /// For example, "True" gives checked='checked', while "yes" or null gives an empty string.
    /// </summary>
    public string ConvertChecked(string s)
    {
        if (ConvertBoolean(s))
        {
            return "checked='checked'";
        }
        return "";
    }

    /// <summary>
    /// This is the inverse of ConvertChecked: "false", "abc" or null all give disabled='disabled',
    /// and only a parsable true gives an empty string.
    /// </summary>
    public string ConvertDisabled(string s)
    {
        if (!ConvertBoolean(s))
        {
            return "disabled='disabled'";
        }
        return "";
    }

    public bool ConvertBoolean(string s)
    {
        // bool.Parse ignores case and surrounding whitespace, so " TRUE " parses as true. A null
        // input or a value like "1" throws, and the catch turns that into false.
        try
        {
            return bool.Parse(s);
        }
        catch
        {
            return false;
        }
    }
}
