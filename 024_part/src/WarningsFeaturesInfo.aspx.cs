/*
 * Builds the warnings and features view model on page load, then totals its new features, gated
 * features and local installation notifications into one count. The public fields marked obsolete
 * are not set by the load handler, and their attributes point callers to the view model.
 */
using System;
using System.Collections.Generic;
using LS;
using LS.Models;
using LS.Models.ViewModels;
using LS.WS;

public partial class MainMaster_WarningsFeaturesInfo : System.Web.UI.Page
{
    public WarningsFeaturesInfoViewModel ViewModel;

    [Obsolete("Use ViewModel instead")]
    public License Licence;
    [Obsolete("Use ViewModel instead")]
    public bool Above95Percent;
    [Obsolete("Use ViewModel instead")]
    public int PercentageInUse;
    [Obsolete("Use ViewModel instead")]
    public bool ShowNewFeatures;
    [Obsolete("Use ViewModel instead")]
    public List<NewFeature> NewFeatures = new List<NewFeature>();
    [Obsolete("Use ViewModel instead")]
    public List<string[]> GatedFeatures;
    [Obsolete("Use ViewModel instead")]
    public string FeatureWarningQuerystring;
    [Obsolete("Use ViewModel instead")]
    public bool NewFeaturesShown;
    [Obsolete("Use ViewModel instead")]
    public bool deprecatedOffice365v1ScanningTargetsConfigured;
    [Obsolete("Use ViewModel instead")]
    public bool deprecatedIntunev1ScanningTargetsConfigured;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // The page's sender and event args are passed straight through to the loader.
        ViewModel = LS.WS.WarningsFeaturesInfo.Load(sender, e);        
        // Must run after Load, because it reads the lists the loader filled in.
        CalculateTotalCount();
    }

    private void CalculateTotalCount()
    {
        // Example: 2 new features, 1 gated feature and 3 local notifications give a total of 6.
        ViewModel.TotalCount = ViewModel.NewFeatures.Count + ViewModel.GatedFeatures.Count;
        ViewModel.TotalCount += ViewModel.LocalInstallationNotifications.Count;
    }
}
