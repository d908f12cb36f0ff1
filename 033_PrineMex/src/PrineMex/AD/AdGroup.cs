/*
 * Represents a scanned Active Directory group on top of the shared ADObject base. It records the
 * managedBy attribute as the manager and the group's primary members as children. It also gives
 * the base its group-specific data: the attributes to load, the tblADGroups table name and the
 * attribute-to-column map.
 */
using System.Collections.Generic;
using System.DirectoryServices;

namespace PrineMex.AD
{
    public class AdGroup : ADObject
    {
        public AdGroup(DirectoryEntry directoryEntry, string domain)
            : base(directoryEntry, domain)
        {
            // If the attribute is missing, Manager is an empty string rather than null.
            Manager = directoryEntry.Properties.Contains("managedBy") ? directoryEntry.Properties["managedBy"].Value.ToString() : string.Empty;
            var members = new List<string>(GetPrimaryMembers(directoryEntry));
            _children.AddRange(members);
        }

        /// <summary>
        /// Maps AD attribute names to tblADGroups columns; groupType has no limit, while
        /// description and name are cut to 500 characters by AdField.Trim.
        /// </summary>
        private static readonly List<AdField> _subtypeDict = new List<AdField>
        {
            new AdField("groupType", "GroupType"),
            new AdField("description", "Description", 500),
            new AdField("name", "Name", 500)
        };

        /// <summary>
        /// A new set is built on each read, so callers may change the returned set without
        /// affecting later reads.
        /// </summary>
        protected override HashSet<string> PropertiesToLoad
        {
            get
            {
                return new HashSet<string>
                {
                    "domain",
                    "enabled",
                    "distinguishedName",
                    "sAMAccountName",
                    "mail",
                    "OU",
                    "displayName",
                    "name",
                    "description",
                    "telephoneNumber",
                    "facsimileTelephoneNumber",
                    "mobile",
                    "streetAddress",
                    "l",
                    "co",
                    "groupType",
                    "department",
                    "company"
                };
            }
        }

        public override string SubtypeTableName
        {
            get { return "tblADGroups"; }
        }

        protected override List<AdField> SubtypeDict
        {
            get { return _subtypeDict; }
        }

        public override string ToString()
        {
            return "ADGroup: " + SAMAccountName;
        }
    }
}
