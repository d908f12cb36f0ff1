using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// The editor window: one tab for each configuration file that Program found, showing the text that
/// Program read from it. Save writes the open tab's text back to its file; Reset puts back the text
/// the file holds.
/// </summary>
public class ConfigEditorForm : Form
{
    readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

    /// <summary>
    /// A file that was not found comes with a null path and gets no tab. dev0, Program's command-line
    /// flag, reaches the form only: nothing in the code says what it changes.
    /// </summary>
    public ConfigEditorForm(String netPath, String serPath, String netConString, String serConString, bool dev0)
    {
        Text = "Config editor";
        ClientSize = new Size(800, 600);
        if (netPath != null) tabs.TabPages.Add(new ConfigPage(netPath, netConString));
        if (serPath != null) tabs.TabPages.Add(new ConfigPage(serPath, serConString));
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
        var save = new Button { Text = "Save" };
        var reset = new Button { Text = "Reset" };
        save.Click += (s, e) => Save();
        reset.Click += (s, e) => ((ConfigPage)tabs.SelectedTab).Reset();
        buttons.Controls.AddRange(new Control[] { save, reset });
        Controls.Add(tabs);
        Controls.Add(buttons);
    }
    /// <summary>
    /// Opens a configuration file by its path, not the one that belongs to this program.
    /// </summary>
    public static System.Configuration.Configuration OpenConfiguration(String path)
    {
        return ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = path }, ConfigurationUserLevel.None);
    }
    void Save()
    {
        // A refused text or a write error is shown with its own message; the file stays as it was.
        try
        {
            ((ConfigPage)tabs.SelectedTab).Apply();
        }
        catch (Exception e)
        {
            MessageBox.Show(e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
/// <summary>
/// One configuration file on its tab. Its text is checked as XML before it is written, so text that
/// is not XML never reaches the file.
/// </summary>
public class ConfigPage : TabPage, IConfigSource, IRefreshable
{
    readonly String path;
    readonly TextBox editor = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, AcceptsTab = true, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9) };
    // The text as it stands in the file.
    String saved;

    public ConfigPage(String path, String text) : base(Path.GetFileName(path))
    {
        this.path = path;
        editor.Text = saved = text;
        Controls.Add(editor);
    }
    public bool IsValid()
    {
        try
        {
            new XmlDocument().LoadXml(editor.Text);
            return true;
        }
        catch (XmlException)
        {
            return false;
        }
    }
    public object GetState() => editor.Text;
    public void Reset() => editor.Text = saved;
    public void Apply()
    {
        if (!IsValid()) throw new XmlException("The text is not valid XML; the file was not saved.");
        File.WriteAllText(path, saved = (String)GetState());
    }
}
