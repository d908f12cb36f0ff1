<%@ Page Language="C#" Inherits="Scanning_ScanningMethods_ScanningTargets" EnableViewState="false" %>
<%-- A scanning server's targets (LS.CF.ScanningTargets), each with its enabled box and, for a scheduled kind, its schedule's link;
     the header's filter boxes are the ones the scanning page's script sends (f1 to f4). --%>
<input type="hidden" id="targetsamount" value="<%= amount %>" /><input type="hidden" id="targetspage" value="<%= page %>" />
<table id="actaddscanningtarget" class="configtable">
    <thead><tr><th>Type</th><th>Target</th><th>Description</th><th>Enabled</th><th></th></tr>
        <tr><th><select class="selectfilter" id="scanningtargetfilter1"><option value="0">None Selected...</option><% foreach (var kind in LS.CF.ScanningServerActions.Kinds) { %><option <% if (type == (int)kind.Type) { %>selected<% } %> value="<%= (int)kind.Type %>"><%= kind.Type %></option><% } %></select></th>
            <th><input type="text" class="filtercol" id="scanningtargetfilter2" value="<%: target %>"></th><th><input type="text" class="filtercol" id="scanningtargetfilter3" value="<%: description %>"></th>
            <th><select class="selectfilter" id="scanningtargetfilter4"><option value="-1">Both</option><option <% if (enabled == 1) { %>selected<% } %> value="1">Yes</option><option <% if (enabled == 0) { %>selected<% } %> value="0">No</option></select></th><th></th></tr></thead>
    <tbody>
    <% foreach (System.Data.DataRow row in Targets.Rows) { %>
        <tr rel="<%= row["Type"] %>">
            <td axis="Type"><%= row["Type"] %></td><td axis="TargetName"><%: row["TargetName"] %></td><td class="dummy uniInfo" axis="UniqueInfo"><%: row["UniqueInfo"] %></td>
            <td><%: row["Description"] %></td>
            <td><input type="checkbox" name="chkEnabled" class="checkenabled" title="Enabled" <%= ConvertChecked(row["Enabled"].ToString()) %> /></td>
            <td><% if (row["Schedule"] is string schedule) { %><a class="ShowSchedule" href="ShowSchedule.aspx?type=<%= schedule %>&amp;id=<%: row["Id"] %>">Show schedule</a><% } %>
                <a href="#" class="actDelScanTarget">Delete</a></td>
        </tr>
    <% } %>
    </tbody>
</table>
