/*
 * Serves an AWS overview widget: on load it runs the website access and ViewWidget permission
 * checks, then passes its public fields by reference to LS.Widgets.AwsOverview.Load, which can
 * fill in the containers, regions, section flags and height.
 */
using System;
using System.Collections.Generic;

public partial class Widgets_AwsOverview : LS.BaseControl
{
    public List<LS.Models.AWS.AwsContainer> AwsContainers;
    public List<LS.Models.AWS.AwsRegion> AwsRegions;
    public bool ShowAvailabilityZones;
    public bool ShowSubnets;
    public bool ShowInstances;
    public bool ShowSecurityGroups;
    public bool ShowVolumes;
    public bool ShowElasticGpus;
    public bool ShowNetworkInterfaces;
    public bool DefaultExpanded;
    public string Height;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The access checks run before any widget data is loaded.
        LS.General.CheckWebsiteAccess();
        LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.ViewWidget);

	    // Passing by ref lets Load assign these fields and the inherited WidgetForm directly.
	    LS.Widgets.AwsOverview.Load(
		    sender, 
		    e, 
		    ref WidgetForm,
		    ref AwsContainers,
		    ref AwsRegions,
		    ref ShowAvailabilityZones,
		    ref ShowSubnets, 
		    ref ShowInstances, 
		    ref ShowSecurityGroups, 
		    ref ShowVolumes, 
		    ref ShowElasticGpus, 
		    ref ShowNetworkInterfaces, 
		    ref DefaultExpanded,
		    ref Height
	    );
    }
}
