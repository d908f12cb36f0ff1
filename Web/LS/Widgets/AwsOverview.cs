using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using LS.Models.AWS;

namespace LS.Widgets
{
    /// <summary>
    /// The AWS overview widget (Widgets/AwsOverview.aspx): the containers the AWS scan found
    /// (tblAWSContainer, named after their assets), grouped by region (tsysAwsRegions); the kinds of
    /// container shown and the widget's height are the widget's settings, the query's values
    /// (zones, subnets, instances, securitygroups, volumes, gpus, interfaces, expanded: 0 hides; height).
    /// </summary>
    public static class AwsOverview
    {
        public static void Load(object sender, EventArgs e, ref HtmlForm widgetForm, ref List<AwsContainer> containers, ref List<AwsRegion> regions, ref bool showAvailabilityZones,
            ref bool showSubnets, ref bool showInstances, ref bool showSecurityGroups, ref bool showVolumes, ref bool showElasticGpus, ref bool showNetworkInterfaces, ref bool defaultExpanded, ref string height)
        {
            var request = HttpContext.Current.Request;
            Func<string, bool> show = name => request[name] != "0";
            (showAvailabilityZones, showSubnets, showInstances, showSecurityGroups) = (show("zones"), show("subnets"), show("instances"), show("securitygroups"));
            (showVolumes, showElasticGpus, showNetworkInterfaces, defaultExpanded) = (show("volumes"), show("gpus"), show("interfaces"), show("expanded"));
            height = int.TryParse(request["height"], out var pixels) ? pixels + "px" : "300px";
            if (widgetForm != null)
            {
                widgetForm.Attributes["data-height"] = height;
            }

            containers = DB.ExecuteDataset("SELECT c.AWSContainerId, c.ParentId, c.RegionId, c.ContainerType, a.AssetName FROM tblAWSContainer c LEFT JOIN tblAssets a ON a.AssetID = c.AssetID ORDER BY a.AssetName").AsEnumerable()
                .Select(r => new AwsContainer { Id = r.Field<int>("AWSContainerId"), ParentId = r.Field<int?>("ParentId"), RegionId = r.Field<string>("RegionId"), Type = r.Field<string>("ContainerType"), Name = r.Field<string>("AssetName") }).ToList();
            var used = containers.Select(c => c.RegionId).ToList();
            regions = DB.ExecuteDataset("SELECT RegionId, Name, Icon FROM tsysAwsRegions ORDER BY Name").AsEnumerable()
                .Select(r => new AwsRegion { RegionId = r.Field<string>("RegionId"), Name = r.Field<string>("Name"), Icon = r.Field<string>("Icon") }).Where(r => used.Contains(r.RegionId)).ToList();
        }
    }
}
