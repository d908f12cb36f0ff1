using System.IO;
using System.Linq;
using System.Xml;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Reads the service's configuration file and the gatherer's own argument file
    /// </summary>
    internal class ConfigFileMethods
    {
        private const string ServiceConfigFile = "PrineMex.exe.config";
        private const string ConnectionStringName = "ralvorix";

        /// <summary>
        /// The service's connection string, or null when its configuration file or entry is absent
        /// </summary>
        internal string FetchConnectionString(string installLocation)
        {
            var configFile = string.IsNullOrEmpty(installLocation) ? null : Path.Combine(installLocation, ServiceConfigFile);

            if (configFile == null || !File.Exists(configFile))
            {
                return null;
            }

            var document = new XmlDocument();
            document.Load(configFile);
            return document.SelectSingleNode($"/configuration/connectionStrings/add[@name='{ConnectionStringName}']/@connectionString")?.Value;
        }

        /// <summary>
        /// The switches written in a config file given with -c, one a line
        /// </summary>
        internal string[] ReadArguments(string path)
        {
            return File.ReadAllLines(path).Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        }
    }
}
