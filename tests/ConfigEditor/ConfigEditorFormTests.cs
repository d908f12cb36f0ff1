using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Tests.ConfigEditor
{
    /// <summary>
    /// Edits a file through ConfigEditorForm, built as Program builds it when only its first file is
    /// found: that file's path and the whole text of the file, the other path and text null.
    /// </summary>
    public class ConfigEditorFormTests : IDisposable
    {
        private const string Original = "<settings>\r\n  <add key=\"Port\" value=\"80\" />\r\n</settings>";
        /// <summary>
        /// A fresh file name for each test, so tests never share a file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "config-" + Guid.NewGuid().ToString("N"));
        private readonly ConfigEditorForm form;
        private readonly ConfigPage page;
        private readonly TextBox editor;

        public ConfigEditorFormTests()
        {
            File.WriteAllText(this.path, Original);
            this.form = new ConfigEditorForm(this.path, null, File.ReadAllText(this.path), null, false);
            this.form.Show();
            this.page = this.form.Controls.OfType<TabControl>().Single().TabPages.Cast<ConfigPage>().Single();
            this.editor = this.page.Controls.OfType<TextBox>().Single();
        }

        public void Dispose()
        {
            this.form.Dispose();
            File.Delete(this.path);
        }

        [Fact]
        public void SaveWritesTheEditedTextToTheFile()
        {
            Assert.Equal(Original, this.editor.Text);
            var edited = Original.Replace("80", "8080");
            this.editor.Text = edited;
            this.Button("Save").PerformClick();
            Assert.Equal(edited, File.ReadAllText(this.path));
        }

        [Fact]
        public void TextThatIsNotXmlIsRefusedAndResetPutsBackTheFilesText()
        {
            this.editor.Text = Original.Replace("</settings>", "");
            // The malformed text must fail to parse, and the file must be left exactly as it was.
            Assert.Throws<XmlException>(() => this.page.Apply());
            Assert.Equal(Original, File.ReadAllText(this.path));
            // Reset has to bring back the file's text even after an edit was refused.
            this.Button("Reset").PerformClick();
            Assert.Equal(Original, this.editor.Text);
        }

        /// <summary>
        /// Single throws when no button or several buttons have this text, so renaming a button
        /// breaks every test that uses it.
        /// </summary>
        private Button Button(string text) => this.form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == text);
    }
}
