using System.Web;

namespace LS
{
    /// <summary>
    /// The installation's settings: the rows (Setting, Value) of tblConfiguration.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// The setting of that name, read once a request: a value set on it is what a later
        /// Setting(name).Save() of the same request writes.
        /// </summary>
        public static ConfigSetting Setting(string name)
        {
            var items = HttpContext.Current?.Items;
            var key = "LS.ConfigManager." + name;
            if (items?[key] is ConfigSetting setting)
            {
                return setting;
            }

            setting = new ConfigSetting(name, DB.ExecuteScalar("SELECT Value FROM tblConfiguration WHERE Setting = @setting", DB.NewDBParameter("@setting", name)) as string);
            if (items != null)
            {
                items[key] = setting;
            }

            return setting;
        }
    }

    public class ConfigSetting
    {
        private readonly string name;

        internal ConfigSetting(string name, string value)
        {
            this.name = name;
            this.Value = value;
        }

        /// <summary>
        /// Null when the setting has no row.
        /// </summary>
        public string Value { get; set; }

        public void Save()
        {
            var setting = DB.NewDBParameter("@setting", this.name);
            var value = DB.NewDBParameter("@value", this.Value);
            if (DB.Execute("UPDATE tblConfiguration SET Value = @value WHERE Setting = @setting", setting, value) == 0)
            {
                DB.Execute("INSERT INTO tblConfiguration (Setting, Value) VALUES (@setting, @value)", DB.NewDBParameter("@setting", this.name), DB.NewDBParameter("@value", this.Value));
            }
        }
    }
}
