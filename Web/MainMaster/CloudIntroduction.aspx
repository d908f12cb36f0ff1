<%@ Page Language="C#" AutoEventWireup="true" Inherits="MainMaster_CloudIntroduction" EnableViewState="false" %>
<% if (!IsPostBack) %>
<% { %>
    <script type="text/javascript">
        $(document).ready(function () {
            $('#dialogCancel').remove();
        });
    </script>
    <form runat="server" style="width:1024px; height:600px;">
        <a href="<%=General.PathPrefix()%>Configuration/LinkWithCloudSite/Default.aspx?link=1">
            <img alt="" src="<%=General.PathPrefix()%>images/CloudIntroduction.jpg" width="1024" height="576"/>
        </a>
        <br class="clear"/>
        <div style="display: flex; flex-direction: row; text-align: center; margin-top: 10px;">
            <label>
                <input type="checkbox" id="HideCloudIntroduction" name="HideCloudIntroduction"/>
                Don't show this again
            </label>
        </div>
    </form>
<% } %>
