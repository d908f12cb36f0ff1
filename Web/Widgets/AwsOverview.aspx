<%@ Page Language="C#" Inherits="Widgets_AwsOverview" EnableViewState="false" %>
<%@ Import Namespace="System.Linq" %>
<%-- The AWS overview widget (LS.Widgets.AwsOverview): each region's containers of the kinds its settings show. --%>
<form id="WidgetForm" runat="server">
<div class="awsoverview" style="height: <%= Height %>; overflow: auto;">
<% foreach (var region in AwsRegions) { %>
    <div class="awsregion<%= DefaultExpanded ? " expanded" : "" %>"><b><%: region.Name %></b>
    <% foreach (var container in AwsContainers.Where(c => c.RegionId == region.RegionId && (c.Type != "Subnet" || ShowSubnets) && (c.Type != "Instance" || ShowInstances) && (c.Type != "AvailabilityZone" || ShowAvailabilityZones)
           && (c.Type != "SecurityGroup" || ShowSecurityGroups) && (c.Type != "Volume" || ShowVolumes) && (c.Type != "ElasticGpu" || ShowElasticGpus) && (c.Type != "NetworkInterface" || ShowNetworkInterfaces))) { %>
        <div class="awscontainer" data-parent="<%= container.ParentId %>"><%: container.Type %>: <%: container.Name %></div>
    <% } %>
    </div>
<% } %>
</div>
</form>
