<%@ Page Language="C#" Inherits="MainMaster_NavBar" EnableViewState="false" %>
<%-- The main menu: the parts of the console the user may open. --%>
<div id="mainlsmenu">
    <ul class="navmenu">
        <% foreach (var item in ViewModel.Items) { %><li class="maindropdown"><a href="<%= General.PathPrefix() %><%: item[1] %>"><span class="wspan"><%= item[0] %></span></a></li><% } %>
    </ul>
</div>
