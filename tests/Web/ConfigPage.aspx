<%@ Page Language="C#" %>
<script runat="server">
    // Test data: a page on the configuration master, as the console's configuration pages are. The
    // master is set in code, as 018's ServerOptions page does, since it is compiled and has no .master file.
    protected override void OnPreInit(EventArgs e)
    {
        MasterPageFile = "~/configuration/Config.master";
        AddContentTemplate("MainContent", new CompiledTemplateBuilder(c => c.Controls.Add(new LiteralControl("<p id=\"testcontent\">A page on the configuration master</p>"))));
        base.OnPreInit(e);
    }
</script>
