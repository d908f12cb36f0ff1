/*
 * Starts a configuration editor window after checking up to two configuration files in a fixed
 * subfolder of the application's base directory. Main exits at once if another process with the
 * same name is running. For each file found, GetConString opens it as configuration, then parses
 * it as XML and checks for the expected root element and its two required child sections. It
 * returns the file's raw XML text, which Main passes to ConfigEditorForm along with both paths and
 * a flag taken from the command line. Each validation failure shows its own message and throws
 * ConfigException, which Main catches to exit without showing a second dialog.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

public sealed class ConfigException : Exception { }
static class Program
{
    /// <summary>
    /// Hovedindgangspunktet for programmet.
    /// </summary>
    [STAThread]
    static void Main(String[] args)
    {
        // The count includes this process, so a value above one means another copy is already
        // running. For example, one open copy plus this launch gives 2, and this launch returns.
        if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1) return;
        // The flag is true when any argument equals the name built from this integer array. The
        // match ignores case under the invariant culture.
        bool dev0 =args.Contains(new String(new int[] { 92,57,94,74,96,83,99,50,85,59,74,81,86 }.Select(x => (Char)(x + 45)).ToArray()),StringComparer.InvariantCultureIgnoreCase);
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // GetFile returns a full path only when the file exists and null otherwise, so each path
        // here is either usable or null.
        String netPath = GetFile(new String(new Int32[] { 84, 51, 53, 83, 42, 53, 56, 61, 52, 42, 55, 52, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 61, 92, 52, 44 }.Select(x => (Char)(x - 8)).ToArray()));
        String serPath = GetFile(new String(new Int32[] { 84, 51, 53, 83, 42, 53, 56, 61, 52, 42, 55, 52, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 44, 92, 57, 61, 55, 55 }.Select(x => (Char)(x - 8)).ToArray()));
        // The program continues if at least one of the two files exists. Only when both are absent
        // does it report the error and exit.
        if (String.IsNullOrEmpty(netPath) && String.IsNullOrEmpty(serPath))
        {
            MessageBox.Show(new String(new Int32[] { 77, 53, 64, 57, 64, 60, 42, 92, 52, 60, 54, 65, 64, 62, 57, 53, 60, 56, 42, 53, 50, 57, 46, 53, 42, 52, 57, 64, 56, 53, 84, 56, 57, 42, 56, 53, 60, 57, 83, 53, 57, 42, 56, 65, 42, 53, 83, 42, 53, 42, 56, 53, 64, 54, 52, 53, 53, 61, 42, 64, 56, 53, 42, 56, 65, 42, 64, 56, 64, 63, 64, 57 }.Select(x => (Char)(x - 8)).ToArray()) + Environment.NewLine + Environment.NewLine + new String(new Int32[] { 60, 46, 64, 56, 56, 42, 83, 65, 64, 62, 53, 42, 64, 62, 53, 83, 57, 64, 64, 58, 53, 65, 57, 42, 46, 64, 65, 60, 58, 53, 61 }.Select(x => (Char)(x - 8)).ToArray()), new String(new int[] { 51, 61, 49, 53, 55, 46, 45, 50, 42, 56, 53, 55, 53, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 46, 92 }.Select(x => (Char)(x + 45)).ToArray()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        // These stay null for a file that was not found, and the form receives that null.
        String netConString=null;
        String serConString=null;
        try
        {
            if (netPath!=null)
            { 
            netConString = GetConString(netPath, true);
            }
            if (serPath != null)
            {
                serConString = GetConString(serPath, false);
            }
            if (netConString!=null || serConString!=null)
            { 
            Application.Run(new ConfigEditorForm(netPath, serPath, netConString, serConString, dev0));
            }
        }
        catch (ConfigException)
        {
            return;
        }
        catch (Exception e)
        {
            // Other failures, such as a read error or malformed XML from GetConString, show the
            // exception's own message with no caption.
            MessageBox.Show(e.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    /// <summary>
    /// The net flag only chooses which file label appears in the error message. The method returns
    /// the file's complete XML text, and it throws ConfigException after showing a message whenever
    /// a check fails.
    /// </summary>
    static String GetConString(String path,bool net)
    {
        XmlDocument doc = new XmlDocument();
        try
        {

            // Any exception while opening the file as configuration or reading its connection
            // strings lands in the catch below.
            System.Configuration.Configuration config = ConfigEditorForm.OpenConfiguration(path);
            ConnectionStringSettings connectionSetting = config.ConnectionStrings.ConnectionStrings[new String(new int[] { 93, 64, 55, 54, 53, 57, 57, 64, 56, 57, 53, 84, 50, 53, 55, 56, 64, 58 }.Select(x => (Char)(x + 45)).ToArray())];
        }
        catch (Exception)
        {
            // The chosen label is placed between the two fixed parts of the message below.
            String file = net ? new String(new int[] { 51, 61, 49, 53, 55, 94, 64 }.Select(x => (Char)(x + 45)).ToArray()) : new String(new int[] { 94, 61, 55, 55, 94, 64 }.Select(x => (Char)(x + 45)).ToArray());
            MessageBox.Show(new String(new int[] { 50, 61, 60, 60, 61, 49, 53 }.Select(x => (Char)(x + 45)).ToArray()) + file + new String(new int[] { 50, 55, 56, 42, 42, 51, 61, 49, 53, 55, 94, 64, 46, 42, 47, 64, 54, 94, 64, 69, 53, 42, 52, 57, 64, 56, 53, 84, 56, 57, 42, 57, 64, 60, 57, 93, 42, 92, 53, 56, 51, 53, 53, 93, 64, 57, 42, 46, 53, 42, 64, 51, 56, 42, 64, 62, 53, 42, 94, 49, 53, 55, 53, 46, 46, 64, 61, 46, 63, 53, 83, 42, 49, 53, 54, 55, 53, 58, 53, 57, 42, 64, 61, 42, 50, 61, 54, 64, 56, 64, 55, 64, 57, 53, 57, 42, 53, 54, 52, 47, 64, 57, 42, 56, 65, 42, 51, 61, 49, 53, 55, 94, 64, 46, 83, 53, 57, 42, 93, 53, 52, 58, 42, 51, 53, 61, 57, 42, 54, 45, 56, 45, 58, 61, 52, 94, 49, 53, 56, 54, 53, 58, 61, 52, 57, 55, 45, 54, 42, 56, 65, 42, 49, 64, 60, 57, 53, 54, 42, 51, 53, 61, 57, 42, 94, 53, 53, 54, 64, 48, 60, 57, 49, 69, 64, 57, 64, 61, 49, 83 }.Select(x => (Char)(x - 8)).ToArray()), new String(new int[] { 51, 61, 49, 53, 55, 46, 45, 50, 42, 56, 53, 55, 53, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 46, 92 }.Select(x => (Char)(x + 45)).ToArray()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            throw new ConfigException();
        }
        // Hent XML indholdet fra filen
        string xmlContent = File.ReadAllText(path);

        // Indlæs XML indholdet i XmlDocument
        doc.LoadXml(xmlContent);
        // Find alle rodnoder (børnenoder til den virtuelle 'document' rodnode)
        bool rootExists = false;
        string newRoot = string.Empty;
        // The document's child nodes can include a declaration and comments as well as the root
        // element. The name is compared in lower case, but newRoot keeps the original casing
        // because SelectSingleNode matches names case-sensitively.
        foreach (XmlNode rootNode in doc.ChildNodes)
        {
            
            if (rootNode.Name.ToLower().Equals(new String(new int[] { 93, 64, 55, 54, 61, 53, 55 }.Select(x => (Char)(x + 45)).ToArray())))
            {
                rootExists = true;
                newRoot = rootNode.Name;
            }
        }

        // Hvis der ikke findes nogen rod, vis en fejlmeddelelse og luk programmet
        if (!rootExists)
        {
            MessageBox.Show(new String(new int[] { 50, 61, 60, 60, 61, 49, 53, 42, 64, 68, 64, 42, 83, 53, 42, 52, 57, 64, 56, 53, 84, 56, 57, 42, 57, 64, 60, 57, 93, 42, 92, 53, 56, 51, 53, 53, 93, 64, 57, 42, 56, 53, 57, 42, 56, 65, 42, 63, 61, 52, 53, 42, 54, 53, 84, 57, 42, 53, 49, 84, 57, 53, 56 }.Select(x => (Char)(x - 8)).ToArray()), new String(new int[] { 51, 61, 49, 53, 55, 46, 45, 50, 42, 56, 53, 55, 53, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 46, 92 }.Select(x => (Char)(x + 45)).ToArray()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            throw new ConfigException();
        }
        // The root name is used as the XPath expression. The null-conditional operator yields null
        // if nothing is selected.
        XmlNodeList childNodes = doc.SelectSingleNode(newRoot)?.ChildNodes;
        // Hent alle underelementer (børnenoder) for roden
        // Opret en tom liste til at gemme manglende elementer
        List<string> missingElements = new List<string>();
        // Hvis der findes underelementer, check for appSettings og connectionStrings
        if (childNodes != null)
        {
            bool appSettingsExists = false;
            bool connectionStringsExists = false;

            foreach (XmlNode childNode in childNodes)
            {

                // The two checks are independent, and each lowercases the child's name, so any
                // casing of a section name counts as present.
                if (childNode.Name.ToLower().Equals(new String(new int[] { 50, 53, 55, 84, 50, 53, 53, 57, 93, 57, 57, 58, 53 }.Select(x => (Char)(x + 45)).ToArray())))
                {
                    appSettingsExists = true;
                }
                if (childNode.Name.ToLower().Equals(new String(new int[] { 53, 54, 64, 63, 57, 64, 61, 61, 53, 60, 56, 64, 61 }.Select(x => (Char)(x + 45)).ToArray())))
                {
                    connectionStringsExists = true;
                }
            }

            // Tilføj de manglende elementer til listen
            if (!appSettingsExists)
            {
                missingElements.Add(new String(new int[] { 50, 53, 55, 84, 50, 53, 53, 57, 93, 57, 57, 58, 53 }.Select(x => (Char)(x + 45)).ToArray()));
            }
            if (!connectionStringsExists)
            {
                missingElements.Add(new String(new int[] { 53, 54, 64, 63, 57, 64, 61, 61, 53, 60, 56, 64, 61 }.Select(x => (Char)(x + 45)).ToArray()));
            }
        }

        // Hvis der er manglende elementer, vis en fejlmeddelelse og afbryd scriptet
        if (missingElements.Any())
        {
            // Any missing names are joined with a fixed separator and inserted between the two
            // fixed parts of the message.
            MessageBox.Show(new String(new int[] { 50, 61, 60, 60, 61, 49, 53, 42, 53, 61, 45, 42, 56, 53, 55, 53, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 46, 92, 42, 65, 54, 57, 63, 61, 57, 42, 56, 53, 57, 42, 56, 65, 42 }.Select(x => (Char)(x - 8)).ToArray()) + string.Join(new String(new int[] { 46, 61, 55, 55, 61, 46, 42 }.Select(x => (Char)(x + 45)).ToArray()), missingElements) + new String(new int[] { 42, 56, 45, 60, 42, 51, 42, 53, 57, 53, 49, 53, 42, 57, 65, 53 }.Select(x => (Char)(x - 8)).ToArray()), new String(new int[] { 51, 61, 49, 53, 55, 46, 45, 50, 42, 56, 53, 55, 53, 57, 83, 64, 42, 39, 84, 55, 54, 93, 54, 57, 93, 46, 92 }.Select(x => (Char)(x + 45)).ToArray()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            throw new ConfigException();
        }
        return xmlContent;
    }
    static String GetFile(String file)
    {
        // The path is built from the base directory, a fixed subfolder segment and the file name,
        // in that order.
        String customPath = AppDomain.CurrentDomain.BaseDirectory+new String(new Int32[] { 87, 51, 53, 83, 42, 64, 55, 58, 46, 64, 56, 53, 84, 50, 53, 55, 53, 56 }.Select(x => (Char)(x - 8)).ToArray())+ file;

        if (File.Exists(customPath))
        {
            return customPath;
        }
        else
        {
            // Returning null rather than an empty string matches the null checks Main performs
            // before calling GetConString.
            return null;
        }
    }

}
