<%@ Page Language="C#" %>
<script runat="server">
    // Test data: a page on the helpdesk master, set in code as ConfigPage.aspx sets its master.
    protected override void OnPreInit(EventArgs e)
    {
        MasterPageFile = "~/helpdesk/Client.master";
        AddContentTemplate("MainContent", new CompiledTemplateBuilder(c => c.Controls.Add(new LiteralControl("<p id=\"testcontent\">A page on the helpdesk master</p>"))));
        base.OnPreInit(e);
    }
</script>
