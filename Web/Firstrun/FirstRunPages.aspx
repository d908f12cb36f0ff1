<%@ Page Language="C#" EnableViewState="false" %>
<%-- The first-run wizard's progress: one item for each step of pages (their numbers, LS.Models.FirstRunPages),
     in that order, the first active and the last marked as such, as the wizard's script steps through them. --%>
<script runat="server">
    private static readonly System.Collections.Generic.Dictionary<int, string> Titles = new System.Collections.Generic.Dictionary<int, string>
    {
        { LS.Models.FirstRunPages.Welcome.ItemNumber, "Welcome" }, { LS.Models.FirstRunPages.Unlock.ItemNumber, "Unlock" },
        { LS.Models.FirstRunPages.ConfigureLogin.ItemNumber, "Login" }, { LS.Models.FirstRunPages.ConfigureScanning.ItemNumber, "Scanning" },
        { LS.Models.FirstRunPages.Scan.ItemNumber, "Scan" }, { LS.Models.FirstRunPages.CloudWelcome.ItemNumber, "Welcome" },
        { LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber, "Prerequisites" }, { LS.Models.FirstRunPages.CloudLogin.ItemNumber, "Cloud login" },
        { LS.Models.FirstRunPages.GoToCloud.ItemNumber, "Go to Cloud" }, { LS.Models.FirstRunPages.ManagementType.ItemNumber, "Management" },
    };
</script>
<% var pages = (Request["pages"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); %>
<ul class="progress">
<% for (var i = 0; i < pages.Length; i++) { int number; string title; %>
<li data-menuitem="<%: pages[i] %>" class="<%= i == 0 ? "is-active" : string.Empty %><%= i == pages.Length - 1 ? " progress__last" : string.Empty %>"><%: int.TryParse(pages[i], out number) && Titles.TryGetValue(number, out title) ? title : pages[i] %></li>
<% } %>
</ul>
