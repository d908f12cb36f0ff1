<%@ Page Language="C#" AutoEventWireup="true" CodeFile="CloudInfo.aspx.cs" Inherits="MainMaster_CloudInfo" %>
<% if (Info != null) %>
<% { %>
    <style type="text/css">
        .ui-dialog-buttonset {
            float: left !important;
        }
        .cloudLinkFromDialog {
            padding: 7px 16px;
            background: #393E46;
            border-radius: 6px;
            text-decoration: none !important;
            color: #ffffff !important;
            margin: 10px;
        }
        .cloudLinkFromDialog:hover {
            background: #222831;

        }
    </style>
    <script type="text/javascript">
        $(document).ready(function() {
            $('#dialogOK').remove();
            $('#dialogCancel').remove();
            $('.ui-dialog-buttonset').append('<div style="display: flex; flex-direction: row;"><a href="<%=General.PathPrefix()%>Configuration/LinkWithCloudSite/Default.aspx?link=1" class="cloudLinkFromDialog">Link with Cloud</a><span style="color: #333333; margin: 16px;">This new feature is only available in <%:LSPublic.LcLabel%>.</span></div>');

            $('.ui-dialog-title').text('<%:Info.Title%>');
        });
    </script>

    <form runat="server" style="width: 1000px;">
        <% if (!string.IsNullOrEmpty(Info.Image)) %>
        <% { %>
            <img alt="" src="<%=General.PathPrefix()%>images/<%: Info.Image %>" width="960" height="540"/>
        <% } %>
        <% if (!string.IsNullOrEmpty(Info.Mp4) || !string.IsNullOrEmpty(Info.Ogg)) %>
        <% { %>
            <video width="960" height="540" controls autoplay>
                <% if (!string.IsNullOrEmpty(Info.Mp4)) %>
                <% { %>
                    <source src="<%=General.PathPrefix()%>video/Cloud/<%: Info.Mp4 %>" type="video/mp4">
                <% } %>
                <% if (!string.IsNullOrEmpty(Info.Ogg)) %>
                <% { %>
                    <source src="<%=General.PathPrefix()%>video/Cloud/<%: Info.Ogg %>" type="video/ogg">
                <% } %>
                Your browser does not support the video tag.
            </video>
        <% } %>
        <p><%= Info.Text %></p>
        <br class="clear"/>
    </form>
<%} %>
