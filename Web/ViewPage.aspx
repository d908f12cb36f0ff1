<%@ Page Language="C#" Inherits="ViewPage" EnableViewState="false" %>
<%-- A dashboard tab (ViewPage.aspx.cs beside 036_part's fields): its widgets, each a page the tab's script loads. --%>
<div id="dashboard" data-tabid="<%= tabID %>" data-template="<%= TemplateID %>" data-global="<%= isGlobal ? 1 : 0 %>" data-widgets="<%= NumberOfWidgets %>">
<% foreach (System.Data.DataRow widget in Widgets.Rows) { %>
    <div class="widget" id="widget<%= widget["WidgetID"] %>" data-src="<%= LS.General.PathPrefix() %><%: widget["Widget"] %>"><%: Loadertext %></div>
<% } %>
</div>
