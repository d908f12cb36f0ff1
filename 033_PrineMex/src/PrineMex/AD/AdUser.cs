/*
 * Builds the record for one scanned directory user and writes it to the database. The constructor
 * fills _adValues, mostly from the directory entry: expiry, lockout and password dates, account
 * flags from userAccountControl, the "cannot change password" access rule, an optional SID, extra
 * mapped properties and the latest last-logon time. The caller's extraParameters can add
 * password-age offsets and last-logon values gathered elsewhere. _subtypeDict maps these keys to
 * tblADUsers columns. WriteSubtype first updates the object id, then runs the base write, then
 * copies selected values into matching htblusers rows whose per-field lock flags are off, and last
 * sets email addresses not already in use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Ralvorix.FeatureToggles;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Enums;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;

namespace PrineMex.AD
{
    public class AdUser : ADObject
    {
        public AdUser(DirectoryEntry directoryEntry, string domain, ITsysASServersCachedRow serverSettings, Dictionary<string, object> extraParameters = null)
            : base(directoryEntry, domain)
        {
            // Empty string when the entry has no manager attribute.
            Manager = directoryEntry.Properties.Contains("manager") ? directoryEntry.Properties["manager"].Value.ToString() : string.Empty;

            // Primary group
            var groupDn = GetPrimaryGroup(directoryEntry);
            // With no primary group the constructor stops here, so none of the values below are
            // set for this user.
            if (string.IsNullOrWhiteSpace(groupDn))
            { return; }

            _parents.Add(groupDn);

            // Placeholders go in first, so each key later read by index exists even when its
            // source attribute is absent.
            InitMissingProperties();

            Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug,
                              "Performing search on the user's directory entry.");

            SearchResult result;
            using (var searcher = new DirectorySearcher(directoryEntry))
            {
                // With caching off, the search result reflects the directory's current values
                // rather than any the client has kept.
                searcher.CacheResults = false;
                result = searcher.FindOne();
            }

            if (result != null)
            {
                // Each value is either a DateTime or DBNull; see GetDateTimeFromAdProperty for
                // which raw values count as no date.
                _adValues["expirationdate"] = GetDateTimeFromAdProperty(result.Properties, "accountexpires");
                _adValues["lockoutdate"]    = GetDateTimeFromAdProperty(result.Properties, "lockouttime");
                _adValues["pwdlastset"]     = GetDateTimeFromAdProperty(result.Properties, "pwdlastset");
            }

            Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, "Access rules lookup.");
            ActiveDirectorySecurity security = directoryEntry.ObjectSecurity;
            InitMsAzureSettings(directoryEntry);
            // Inherited and explicit rules are both checked; the first one matching
            // CheckAccessRule sets the flag, and no further rules are examined.
            foreach(ActiveDirectoryAccessRule rule in security.GetAccessRules(true, true, typeof(NTAccount)))
            {
                if (CheckAccessRule(rule))
                {
                    _adValues["usercannotchangepassword"] = true;
                    break;
                }
            }

            // Offsets only make sense from a real pwdlastset date, so a DBNull date leaves
            // maxpwdage and minpwdage as DBNull.
            if (_adValues["pwdlastset"] != DBNull.Value && extraParameters != null)
            {
                var pwdExpiration = ExtraAdUserParameter.PwdExpiration.GetDescription();
                if (extraParameters.ContainsKey(pwdExpiration))
                {
                    try
                    {
                        var value = Utils.FixDbNullInt(extraParameters[pwdExpiration]);
                        // The extra parameter is a day count: a value of 42 makes the expiration
                        // date 42 days after pwdlastset.
                        _adValues["maxpwdage"] = ((DateTime)_adValues["pwdlastset"]).AddDays(value);
                    }
                    catch (Exception)
                    {
                        Logger.LogSection(LogSection.AdScanUser, LogLevel.Error, String.Format("Failed to set password expiration date: {0} + {1}.", _adValues["pwdlastset"], extraParameters["maxpwdage"]));
                    }
                }
                var pwdChangeable = ExtraAdUserParameter.PwdChangeable.GetDescription();
                if (extraParameters.ContainsKey(pwdChangeable))
                {
                    try
                    {
                        var value = Utils.FixDbNullInt(extraParameters[pwdChangeable]);
                        // Same day-offset rule as the expiration date, giving the earliest date
                        // the password may be changed.
                        _adValues["minpwdage"] = ((DateTime)_adValues["pwdlastset"]).AddDays(value);
                    }
                    catch (Exception)
                    {
                        Logger.LogSection(LogSection.AdScanUser, LogLevel.Error, String.Format("Failed to set password changeable date: {0} + {1}.", _adValues["pwdlastset"], extraParameters["minpwdage"]));
                    }
                }
            }

            // The null-conditional makes the comparison false when the property is null, so all
            // three flags are then left unset.
            if (directoryEntry.Properties["userAccountControl"]?.Count > 0)
            {
                var uac = Convert.ToInt32(directoryEntry.Properties["userAccountControl"][0]);

                // A set 0x2 bit means disabled; for example, uac 0x10202 (66050) gives enabled
                // false, passwordneverexpires true and passwordrequired true, because bit 0x20 is
                // clear.
                var enabled = (uac & 0x2) == 0;
                _adValues.Add("enabled", enabled);

                var dontExpirePassword = (uac & 0x10000) == 65536; // ADS_UF_DONT_EXPIRE_PASSWD
                _adValues.Add("passwordneverexpires", dontExpirePassword);

                var passwordRequired = !((uac & 0x0020) == 32); // ADS_UF_PASSWD_NOTREQD
                _adValues.Add("passwordrequired", passwordRequired);

            }

            Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, "Mapping extra AD properties.");
            // A failed mapping is logged only at debug level and the constructor goes on;
            // AdProperties then keeps whatever value it had before.
            try
            {
                AdProperties = _adPropertyManager.GetProperties(directoryEntry.Properties);
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, ex, "Not all properties could be mapped.");
            }
            Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, string.Format("{0} extra AD properties mapped.", AdProperties.Count));

            // When the server settings turn off last-logon scanning, lastLogon is stored as DBNull
            // and the rest of the constructor is skipped.
            if (!serverSettings.ScanLastLogon)
            {
                _adValues["lastLogon"] = DBNull.Value;
                Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, "LastLogon user attribute scanning disabled.");
                return;
            }

            Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, "Looking for last logon.");

            // A missing attribute counts as 0, which later means "no logon found".
            var lastLogon = result.Properties.Contains("lastLogon") ? long.Parse(result.Properties["lastLogon"][0].ToString()) : 0;

            //Replication of last logon value is affected by the domain function level.
            //If the domain functional level is higher than Windows 2003, then LastLogon should be replaced by LastLogonTimestamp.
            //LastLogon value will be at max +-14 days than the value in lastLogonTimestamp
            //https://blogs.technet.microsoft.com/askds/2009/04/09/the-lastlogontimestamp-attribute-what-it-was-designed-for-and-how-it-works/
            if (extraParameters != null && extraParameters.ContainsKey(ExtraAdUserParameter.LastLogon.GetDescription()) 
                                        && result.Properties.Contains("distinguishedName"))
            {
                // The entry under this key must be a dictionary from distinguished name to a list
                // of raw logon values; any other type makes this cast throw.
                Dictionary<string, List<long>> lastLogonTimeStampDictionary = (Dictionary<string, List<long>>)extraParameters[ExtraAdUserParameter.LastLogon.GetDescription()];
                if (lastLogonTimeStampDictionary.ContainsKey(result.Properties["distinguishedName"][0].ToString()))
                {
                    // Keeps the largest value: an attribute value of 100 and a list of [80, 150]
                    // leave lastLogon at 150.
                    foreach (long item in lastLogonTimeStampDictionary[result.Properties["distinguishedName"][0].ToString()])
                    {
                        try
                        {
                            if (item > lastLogon)
                            {
                                lastLogon = item;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogSection(LogSection.AdScanUser, LogLevel.Warn, ex, $"Last User Logon value error for {item} and {lastLogon}.");
                        }
                    }
                }
            }

            // Zero or negative means no logon was recorded.
            if (lastLogon > 0)
            {
                var lastLogDate = new DateTime();
                try
                {
                    var originTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // The raw value counts 100-nanosecond intervals, the same unit as DateTime
                    // ticks, so adding it to the origin gives the logon time in UTC.
                    lastLogDate = originTime.AddTicks(lastLogon);
                    _adValues["lastLogon"] = lastLogDate;
                    Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, $"Last logon was {lastLogDate} ({lastLogon}).");
                }
                catch (Exception ex)
                {
                    _adValues["lastLogon"] = DBNull.Value;
                    Logger.LogSection(LogSection.AdScanUser, LogLevel.Warn, ex, $"last logon error for {lastLogDate} ({lastLogon}).");
                }
            }
            else
            {
                _adValues["lastLogon"] = DBNull.Value;
                Logger.LogSection(LogSection.AdScanUser, LogLevel.Debug, "No logon found.");
            }
        }

        /// <summary>
        /// Maps _adValues keys to tblADUsers columns, with length limits applied by AdField.Trim.
        /// Several keys, such as enabled, lockoutdate, maxpwdage and lastLogon, are computed in the
        /// constructor rather than read straight from AD. Entries without a limit hold non-text
        /// values such as dates, flags and the picture.
        /// </summary>
        private static readonly List<AdField> _subtypeDict = new List<AdField>
        {
            new AdField("displayName", "Displayname", 450),
            new AdField("sAMAccountName", "username", 150),
            new AdField("domain", "userdomain", 150),
            new AdField("name", "name", 500),
            new AdField("givenName", "Firstname", 450),
            new AdField("sn", "Lastname", 450),
            new AdField("whenCreated", "whenCreated"),
            new AdField("whenChanged", "whenChanged"),
            new AdField("OU", "OU", 450),
            new AdField("description", "description", 500),
            new AdField("physicalDeliveryOfficeName", "Office", 500),
            new AdField("telephoneNumber", "Telephone", 50),
            new AdField("facsimileTelephoneNumber", "Fax", 50),
            new AdField("mobile", "Mobile", 50),
            new AdField("streetAddress", "Street", 500),
            new AdField("l", "City", 500),
            new AdField("c", "C", 32),
            new AdField("postalCode", "Zip", 32),
            new AdField("co", "Country", 300),
            new AdField("countryCode", "Countrycode", 50),
            new AdField("userPrincipalName", "UPN", 300),
            new AdField("title", "Title", 500),
            new AdField("division", "Division", 500),
            new AdField("department", "Department", 500),
            new AdField("company", "Company", 500),
            new AdField("mail", "Email", 300),
            new AdField("info", "Info", 500),
            new AdField("homePhone", "HomePhone", 50),
            new AdField("pager", "Pager", 50),
            new AdField("ipPhone", "IpPhone", 50),
            new AdField("wWWHomePage", "HomePage", 300),
            new AdField("postOfficeBox", "PostOfficeBox", 50),
            new AdField("st", "state", 300),
            new AdField("profilePath", "ProfilePath", 500),
            new AdField("scriptPath", "LogonScript", 500),
            new AdField("homeDirectory", "HomeDirectory", 500),
            new AdField("thumbnailPhoto", "Picture"),
            new AdField("employeeID", "EmployeeID", 50),
            new AdField("employeeNumber", "EmployeeNumber", 50),
            new AdField("employeeType", "EmployeeType", 50),
            new AdField("enabled", "IsEnabled"),
            new AdField("expirationdate", "ExpirationDate"),
            new AdField("lockoutdate", "LockoutDate"),
            new AdField("passwordneverexpires", "PasswordNeverExpires"),
            new AdField("pwdlastset", "PasswordLastSet"),
            new AdField("usercannotchangepassword", "UserCannotChangePassword"),
            new AdField("passwordrequired", "PasswordRequired"),
            new AdField("maxpwdage", "PasswordExpirationDate"),
            new AdField("minpwdage", "PasswordChangeableDate"),
            new AdField("initials", "Initials", 50),
            new AdField("middleName", "MiddleName", 500),
            new AdField("lastLogon", "LastLogon"),
            new AdField("objectSid", "ObjectSid")
        };
        /// <summary>
        /// The "user cannot change password" object exists in AD, so we need to check.
        /// </summary>
        private static bool CheckAccessRule(ActiveDirectoryAccessRule accessRule)
        {
            const string ChangePwdGuid = "ab721a53-1e2f-11d0-9819-00aa0040529b";
            const string DenyAssertionRight = "NT AUTHORITY\\SELF";

            // A null rule throws before any of its members are read.
            if (accessRule == null)
                throw new ArgumentNullException("rule");

            // Matches only when all three hold: the rule's object type equals ChangePwdGuid, the
            // identity is NT AUTHORITY\SELF (case ignored), and the rule denies access.
            return (
                String.Compare(accessRule.ObjectType.ToString(), ChangePwdGuid, StringComparison.InvariantCultureIgnoreCase) == 0
                &&
                String.Compare(accessRule.IdentityReference.ToString(), DenyAssertionRight, StringComparison.InvariantCultureIgnoreCase) == 0
                &&
                accessRule.AccessControlType == AccessControlType.Deny);
        }

        private void InitMsAzureSettings(DirectoryEntry directoryEntry)
        {
            // When the feature toggle is off, no objectSid value is added to _adValues.
            if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled == false)
                return;

            byte[] objectSid = directoryEntry.Properties.Contains("objectSid")
                ? directoryEntry.Properties["objectSid"].Value.ObjectToEnumerable<byte>().ToArray()
                : Array.Empty<byte>();
            // The binary SID starts at offset 0, and ToString gives its standard text form, such
            // as "S-1-5-…".
            var sid          = new SecurityIdentifier(objectSid, 0);
            _adValues["objectSid"] = sid.ToString();
        }

        private void InitMissingProperties()
        {
            // Each key is added only if absent, so values already in _adValues are kept and only
            // the gaps are filled with DBNull or false.
            if (!_adValues.ContainsKey("lockoutdate"))
                _adValues.Add("lockoutdate", DBNull.Value);
            if (!_adValues.ContainsKey("expirationdate"))
                _adValues.Add("expirationdate", DBNull.Value);
            if (!_adValues.ContainsKey("pwdlastset"))
                _adValues.Add("pwdlastset", DBNull.Value);
            if (!_adValues.ContainsKey("usercannotchangepassword"))
                _adValues.Add("usercannotchangepassword", false);
            if (!_adValues.ContainsKey("maxpwdage"))
                _adValues.Add("maxpwdage", DBNull.Value);
            if (!_adValues.ContainsKey("minpwdage"))
                _adValues.Add("minpwdage", DBNull.Value);
            if (!_adValues.ContainsKey("lastLogon"))
                _adValues.Add("lastLogon", DBNull.Value);
        }

        /// <summary>
        /// Convert an AD DateTime property to C# DateTime.
        /// AD stores datetime as an 8 byte binary value of the number of intervals from 1601-01-01 00:00:00.
        /// </summary>
        private object GetDateTimeFromAdProperty(ResultPropertyCollection propertyCollection, string propertyName)
        {
            long longValue;

            // Missing, non-numeric, zero, Int64.MaxValue and 9223372036854775805 values all give
            // DBNull; for other values, 864000000000 would give one day after the origin.
            if (propertyCollection.Contains(propertyName) &&
                long.TryParse(propertyCollection[propertyName][0].ToString(), out longValue) &&
                longValue != 0 &&
                longValue != Int64.MaxValue &&
                longValue != 9223372036854775805)
            {
                var originTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return originTime.AddTicks(longValue);
            }

            return DBNull.Value;
        }

        public override string SubtypeTableName
        {
            get { return "tblADUsers"; }
        }

        protected override List<AdField> SubtypeDict
        {
            get { return _subtypeDict; }
        }

        /// <summary>
        /// Like the group version, this builds a new set on each read.
        /// </summary>
        protected override HashSet<string> PropertiesToLoad
        {
            get
            {
                return new HashSet<string>
                {
                    "domain",
                    "accountexpires",
                    "enabled",
                    "distinguishedName",
                    "lastLogon",
                    "sAMAccountName",
                    "lockoutdate",
                    "expirationdate",
                    "mail",
                    "OU",
                    "minpwdage",
                    "maxpwdage",
                    "passwordneverexpires",
                    "pwdlastset",
                    "passwordrequired",
                    "usercannotchangepassword",
                    "primaryGroupID",
                    "displayName",
                    "name",
                    "givenName",
                    "sn",
                    "whenCreated",
                    "whenChanged",
                    "description",
                    "physicalDeliveryOfficeName",
                    "telephoneNumber",
                    "facsimileTelephoneNumber",
                    "mobile",
                    "streetAddress",
                    "l",
                    "c",
                    "postalCode",
                    "co",
                    "countryCode",
                    "userPrincipalName",
                    "title",
                    "division",
                    "department",
                    "company",
                    "info",
                    "homePhone",
                    "pager",
                    "ipPhone",
                    "wWWHomePage",
                    "postOfficeBox",
                    "st",
                    "profilePath",
                    "scriptPath",
                    "homeDirectory",
                    "thumbnailPhoto",
                    "employeeID",
                    "employeeNumber",
                    "employeeType",
                    "initials",
                    "middleName",
                    "objectSid"
                };
            }
        }

        protected override void WriteSubtype(IDbConnection sqlConnection)
        {
            // The object id is updated before the base write, which then stores the tblADUsers
            // columns.
            ServiceStart.ScanConfig.SqlRepository.UpdateAdObjectId(DB.Instance, sqlConnection, ObjectId, _adValues["sAMAccountName"].ToString(), Domain);
            base.WriteSubtype(sqlConnection);
            var emailUpdateList = new List<int>();
            using (var da = DB.Instance.NewDbDataAdapter())
            {
                // Every htblusers row for this username and domain is loaded, so the same values
                // are copied to each matching row.
                da.SelectCommand = DB.Instance.NewDbCommand("SELECT * FROM htblusers WHERE username=@n AND userdomain=@d", sqlConnection);
                da.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@n", _adValues["sAMAccountName"].ToString()));
                da.SelectCommand.Parameters.Add(DB.Instance.NewDBParameter("@d", Domain));
                using (var dt = new DataTable())
                {
                    da.Fill(dt);
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each field is overwritten only when its lock column reads as false, so a
                        // field whose lock reads true keeps its stored value.
                        if (Utils.FixDbNull<bool>(row["nameLock"]) == false)
                        {
                            row["name"] = _adValues.ContainsKey("displayName") ? _adValues["displayName"].ToString() : string.Empty;
                        }
                        if (Utils.FixDbNull<bool>(row["descriptionLock"]) == false)
                        {
                            row["description"] = _adValues.ContainsKey("description") ? _adValues["description"].ToString() : string.Empty;
                        }
                        if (Utils.FixDbNull<bool>(row["addressLock"]) == false)
                        {
                            // Each present part adds a leading space: a streetAddress "A" and city
                            // "B" with no country give " A B".
                            var address = string.Empty;
                            if (_adValues.ContainsKey("streetAddress")) { address += " " + _adValues["streetAddress"]; }
                            if (_adValues.ContainsKey("l")) { address += " " + _adValues["l"]; }
                            if (_adValues.ContainsKey("co")) { address += " " + _adValues["co"]; }
                            row["address"] = address;
                        }
                        if (Utils.FixDbNull<bool>(row["telephoneLock"]) == false)
                        {
                            row["telephone"] = _adValues.ContainsKey("telephoneNumber") ? _adValues["telephoneNumber"].ToString() : string.Empty;
                        }
                        if (Utils.FixDbNull<bool>(row["mobileLock"]) == false)
                        {
                            row["mobile"] = _adValues.ContainsKey("mobile") ? _adValues["mobile"].ToString() : string.Empty;
                        }
                        if (Utils.FixDbNull<bool>(row["faxLock"]) == false)
                        {
                            row["fax"] = _adValues.ContainsKey("facsimileTelephoneNumber") ? _adValues["facsimileTelephoneNumber"].ToString() : string.Empty;
                        }
                        if (Utils.FixDbNull<bool>(row["companyLock"]) == false)
                        {
                            row["company"] = _adValues.ContainsKey("company") ? _adValues["company"].ToString() : string.Empty;
                        }
                        if (Utils.FixDbNull<bool>(row["departmentLock"]) == false)
                        {
                            row["department"] = _adValues.ContainsKey("department") ? _adValues["department"].ToString() : string.Empty;
                        }
                        // Email is not written here; unlocked user ids are collected and handled
                        // after the table update.
                        if (Utils.FixDbNull<bool>(row["emailLock"]) == false)
                        {
                            emailUpdateList.Add(Utils.FixDbNullInt(row["userid"]));
                        }
                    }
                    // Saves the edited rows through DataTableSaver and then through the adapter
                    // itself.
                    DataTableSaver.UpdateTable(da, "htblusers", dt, sqlConnection, false);
                    da.Update(dt);
                }
            }

            // Only add the email address where it does not exist yet
            var email = _adValues.ContainsKey("mail") ? _adValues["mail"].ToString() : string.Empty;
            foreach (var userId in emailUpdateList)
            {
                // The address count is checked again before each user's update, so the email is
                // set only while no stored address equals it.
                if (ServiceStart.ScanConfig.SqlRepository.GetEmailAddressCount(DB.Instance, sqlConnection, email) == 0)
                {
                    ServiceStart.ScanConfig.SqlRepository.SetEmailForUser(DB.Instance, sqlConnection, email, userId);
                }
            }
        }

        public override string ToString()
        {
            return "ADUser: " + SAMAccountName;
        }
    }
}
