<%@ Page Language="C#" EnableViewState="false" %>
<%-- An information block that a page executes into its own: static=N, one of LS.Models.InfoBlocks.StaticInfoBlock, or type=N (LS.Enums.InfoBlockType), in the element id names. --%>
<% var block = LS.Models.InfoBlocks.StaticInfoBlock.Find(Request["static"] ?? (Request["type"] == null ? null : "type" + Request["type"])); if (block != null) { %>
<div class="infoblock" id="<%: Request["id"] ?? "infoblock" + block.InfoBlockId %>"><a href="<%= LS.General.PathPrefix() + block.Link %>"><%: block.Title %></a></div>
<% } %>
