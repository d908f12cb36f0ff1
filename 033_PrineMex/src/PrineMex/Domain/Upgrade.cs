using System.Xml.Linq;

namespace PrineMex.Domain
{
    /// <summary>
    /// A development script of a feature toggle that has run (tsysGatedMigrations).
    /// </summary>
    public class GatedMigration
    {
        public int Id { get; set; }

        public string FeatureToggle { get; set; }
    }

    /// <summary>
    /// A feature that an upgrade announces in the web console's top bar (tsysNewFeatures).
    /// </summary>
    public class NewFeature
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public string Link { get; set; }

        public string MenuLink { get; set; }

        public string Version { get; set; }

        public bool IsGated { get; set; }

        public int? PermissionId { get; set; }
    }

    /// <summary>
    /// A control on a tab of the web console's dashboard (tsysWebTabControls); State is its settings as XML.
    /// </summary>
    public class WebTabControl
    {
        public int Id { get; set; }

        public int TabId { get; set; }

        public int ControlId { get; set; }

        public int RowId { get; set; }

        public int ColumnId { get; set; }

        public string State { get; set; }

        /// <summary>
        /// The state's XML, or null when it is none.
        /// </summary>
        public XElement StateAsXElement
        {
            get
            {
                try
                {
                    return string.IsNullOrWhiteSpace(State) ? null : XElement.Parse(State);
                }
                catch (System.Xml.XmlException)
                {
                    return null;
                }
            }
        }
    }
}
