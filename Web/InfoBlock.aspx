<%@ Page Language="C#" EnableViewState="false" %>
<%-- An information block that a page executes into its own: static=N, one of LS.Models.InfoBlocks.StaticInfoBlock. --%>
<% var block = LS.Models.InfoBlocks.StaticInfoBlock.Find(Request["static"]); if (block != null) { %>
<div class="infoblock" id="infoblock<%= block.InfoBlockId %>"><a href="<%= LS.General.PathPrefix() + block.Link %>"><%: block.Title %></a></div>
<% } %>
