/*
 * Turns a directory entry read over LDAP into database rows, and is the shared base for the group,
 * computer and user kinds made by CreateAdObject. The constructor copies the subtype's
 * PropertiesToLoad into a case-insensitive value map and works out the parent OU, the memberOf and
 * member lists and the managed objects. WriteToDb must run first: it stores the tblADObjects row,
 * which sets ObjectId, then the subtype row, the AD properties and, for computers, the BitLocker
 * keys. WriteRelationsToDb runs later. It resolves each listed distinguished name through
 * FindRelatives and reconciles group membership and manager links against static caches, under one
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.DirectoryServices;
using System.Linq;
using PrineMex.Helper;
using PrineMex.BL;
using PrineMex.BL.ActiveDirectory;
using PrineMex.BL.DatabaseCache;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Repositories.ActiveDirectory;
using PrineMex.DL.Toolkit;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
namespace PrineMex.AD
{
    /// <summary>
    /// Subtypes supply the field map, the table name and the attribute set. ObjectId stays -1 until
    /// a database key is known, and every write step checks it before touching subtype data.
    /// </summary>
    public abstract class ADObject
    {
        /// <summary>
        /// Holds the attribute values read at construction plus the synthetic "domain" and "OU"
        /// keys; lookups ignore case, so "samaccountname" and "sAMAccountName" hit the same entry.
        /// </summary>
        protected readonly Dictionary<string, object> _adValues;
        /// <summary>
        /// Distinguished names from memberOf; WriteRelationsToDb turns each resolved one into a
        /// relation where this object is the child.
        /// </summary>
        protected readonly List<string> _parents;
        /// <summary>
        /// Distinguished names from member; each resolved one becomes a relation where this object
        /// is the parent.
        /// </summary>
        protected readonly List<string> _children;
        /// <summary>
        /// Distinguished names from managedObjects and directReports, combined; these are the
        /// objects whose manager column WriteRelationsToDb points at this object.
        /// </summary>
        protected readonly List<string> _managed;

        /// <summary>
        /// Maps AD attribute names to subtype table columns. WriteSubtype reads each entry's
        /// ADName, SQLName and Trim, and skips columns the table does not have.
        /// </summary>
        protected abstract List<AdField> SubtypeDict
        {
            get;
        }

        /// <summary>
        /// Spliced directly into the SQL text by WriteSubtype and WriteRelationsToDb, so it must be
        /// a plain table name.
        /// </summary>
        public abstract string SubtypeTableName
        {
            get;
        }

        /// <summary>
        /// Read by the base constructor before the subtype constructor body runs, so an override
        /// must not depend on fields that the subtype constructor sets.
        /// </summary>
        protected abstract HashSet<string> PropertiesToLoad
        {
            get;
        }

        /// <summary>
        /// Whatever this list holds when SaveAdProperties runs is treated as the complete set for
        /// the object; stored types missing from it are deleted.
        /// </summary>
        internal List<AdProperty> AdProperties = new List<AdProperty>();
        protected readonly AdPropertyManager _adPropertyManager = new AdPropertyManager(new AdPropertyRepository(new DbContextFactory()), new DbContextFactory());

        protected readonly List<BitLockerRecoveryKey> _bitLockerRecoveryKeys = new List<BitLockerRecoveryKey>();
        protected readonly BitLockerRecoveryKeyRepository _bitLockerRecoveryKeyRepository = new BitLockerRecoveryKeyRepository(new DbContextFactory());

        /// <summary>
        /// Attributes that are absent are simply not added to _adValues, so later readers must use
        /// ContainsKey; DistinguishedName and SAMAccountName fall back to an empty string.
        /// </summary>
        protected ADObject(DirectoryEntry directoryEntry, string domain)
        {
           
            _adValues = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var property in PropertiesToLoad)
            {
                try
                {
                    if (directoryEntry.Properties.Contains(property))
                    {
                        _adValues[property] = directoryEntry.Properties[property].Value;
                    }
                }
                catch (Exception ex)
                {
                    // Only a failure whose message carries this code is logged and skipped for
                    // that one attribute; any other exception escapes the constructor and no
                    // object is built.
                    if (ex.Message.Contains("0x8000500c"))
                    {
                        Logger.LogSection(LogSection.ScanADsiObject, ex, $"Could not retrieve value for {property} on object {directoryEntry.Name}");
                    }
                    else
                    {
                        throw;
                    }
                }
            }

       
            Domain = domain;
            // The domain is stored as a value too, so WriteObject can copy it through
            // ObjectAdToDbTranslation like any other attribute.
            _adValues["domain"] = domain;

       
            string parent;
            try
            {
                // Reading the parent entry can fail, for example on permissions or binding. Any
                // exception here, or a parent without a distinguishedName, leaves parent empty so
                // that the fallback below can run.
                System.DirectoryServices.PropertyCollection p = directoryEntry.Parent.Properties;
                if (p.Contains("distinguishedName"))
                {
                    parent = p["distinguishedName"].Value.ToString();
                }
                else
                {
                    parent = string.Empty;
                }
            }
            catch
            {
                parent = string.Empty;
            }

        
            // The fallback drops the first RDN from the object's own DN. For example,
            // "CN=Item1,OU=Sales,DC=x,DC=y" gives "OU=Sales,DC=x,DC=y". A DN without a comma, or
            // one ending at the first comma, leaves parent empty.
            if (string.IsNullOrWhiteSpace(parent))
            {
                try
                {
                    if (_adValues.ContainsKey("distinguishedName"))
                    {
                        string dn = _adValues["distinguishedName"].ToString();

                        int pos = dn.IndexOf(',');
                        // pos > 0 rejects a leading comma; pos + 1 < length rejects a trailing
                        // one, so Substring never returns an empty tail.
                        if (pos > 0 && (pos + 1) < dn.Length)
                        {
                            parent = dn.Substring(pos + 1);
                        }
                    }
                }
                catch
                {
                    parent = string.Empty;
                }
            }

            // Always set, possibly to an empty string, so the subtype field map can rely on the
            // "OU" key existing.
            _adValues["OU"] = parent;

            // memberOf lists the groups this object belongs to, so its entries become parents; a
            // missing attribute gives an empty list rather than null.
            _parents = directoryEntry.Properties.Contains("memberOf") ?
                   directoryEntry.Properties["memberOf"].Value.ObjectToEnumerable<string>().ToList() : new List<string>();

            _children = directoryEntry.Properties.Contains("member") ?
                    directoryEntry.Properties["member"].Value.ObjectToEnumerable<string>().ToList() : new List<string>();


            // Both manager-side attributes go into one list, so WriteRelationsToDb does not
            // distinguish delegated ownership from direct reports.
            _managed = new List<string>();
            if (directoryEntry.Properties.Contains("managedObjects"))
            {
                _managed.AddRange(directoryEntry.Properties["managedObjects"].Value.ObjectToEnumerable<string>());
            }
            if (directoryEntry.Properties.Contains("directReports"))
            {
                _managed.AddRange(directoryEntry.Properties["directReports"].Value.ObjectToEnumerable<string>());
            }

            // -1 marks "not stored yet". WriteSubtype checks < 0, and SaveAdProperties and
            // SaveBitlockerRecoveryKeys check <= 0.
            ObjectId = -1;
        }

        /// <summary>
        /// Columns of tblADObjects that WriteObject overwrites from _adValues. A key missing from
        /// _adValues writes null into its column.
        /// </summary>
        protected static readonly Dictionary<string, string> ObjectAdToDbTranslation = new Dictionary<string, string>()
        {
                { "sAMAccountName","sAMAccountName"},
                { "domain","domain"}
        };

        /// <summary>
        /// Guards all four static caches below; WriteRelationsToDb holds it for the whole batch, so
        /// the caches are shared across instances and calls.
        /// </summary>
        protected static readonly object DatabaseRelationsCacheLocker = new object();
        /// <summary>
        /// ObjectIds whose stored relations and manager row have already been loaded into the
        /// caches, so each is read from the database at most once per process.
        /// </summary>
        protected static readonly List<int> DatabaseRelationsCached = new List<int>();
        /// <summary>
        /// Mirror of the stored child/parent pairs, kept in step with every delete and insert
        /// WriteRelationsToDb issues.
        /// </summary>
        protected static readonly RelationCache<int> DatabaseChildParentCache = new RelationCache<int>();
        /// <summary>
        /// Maps a managed object's id to its manager's id, as last read from or written to the
        /// subtype tables.
        /// </summary>
        protected static readonly Dictionary<int, int> DatabaseManagedManagerCache = new Dictionary<int, int>();

        /// <summary>
        /// Distinguished name of this object's manager. A blank value makes WriteRelationsToDb
        /// clear the stored manager link.
        /// </summary>
        protected string Manager
        {
            get; set;
        }

    
        public string DistinguishedName
        {
            get
            {
                if (!_adValues.ContainsKey("distinguishedName"))
                {
                    return string.Empty;
                }
                return _adValues["distinguishedName"].ToString();
            }
        }

        public string SAMAccountName
        {
            get
            {
                if (!_adValues.ContainsKey("sAMAccountName"))
                {
                    return string.Empty;
                }
                return _adValues["sAMAccountName"].ToString();
            }
        }

        /// <summary>
        /// Objects that never set "enabled" count as enabled; the value must be a boxed bool when
        /// present, or the cast throws.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return !_adValues.ContainsKey("enabled") || (bool)_adValues["enabled"];
            }
        }

        public string Domain
        {
            get;
        }

        public int ObjectId
        {
            get; private set;
        }

        private void SetObjectId(int value)
        {
            ObjectId = value;
        }

        /// <summary>
        /// The class checks run in order group, computer, user. In AD a computer object also
        /// carries the user class, so this order keeps computers from being built as users. Any
        /// other class combination returns null.
        /// </summary>
        public static ADObject CreateAdObject(DirectoryEntry objDe, string domain, ITsysASServersCachedRow serverSettings, Dictionary<string, object> extraParameters = null)
        {
            List<string> objectClasses = objDe.Properties["objectClass"].Value.ObjectToEnumerable<string>().ToList();

            //If we somehow have the group object classes in the results, we want to skip users who are as well in a group, account is computer or account is user
            if (objectClasses.Contains("group", StringComparer.InvariantCultureIgnoreCase))
            {
                return new AdGroup(objDe, domain);
            }
            if (objectClasses.Contains("computer", StringComparer.InvariantCultureIgnoreCase))
            {
                return new AdComputer(objDe, domain, string.Empty);
            }
            if (objectClasses.Contains("user", StringComparer.InvariantCultureIgnoreCase))
            {
                // The user is fully constructed before the name check, so any constructor failure
                // surfaces even for names that are then skipped.
                ADObject u = new AdUser(objDe, domain, serverSettings, extraParameters);
                // The prefixes are matched ignoring case; a match is logged and gives null, the
                // same result as an unsupported class.
                if (u.SAMAccountName.StartsWith("IWAM_", StringComparison.InvariantCultureIgnoreCase) ||
                    u.SAMAccountName.StartsWith("IUSR_", StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.LogSection(LogSection.ScanADsiObject_ShowDetails, "Skipped, Accountname starts with 'IWAM' or 'IUSR'");
                    return null;
                }
                else
                {
                    return u;
                }
            }
            return null;
        }

        public static ADObject CreateAdComputer(DirectoryEntry objDe, string domain, string assetId)
        {
            return new AdComputer(objDe, domain, assetId);
        }

        /// <summary>
        /// Finds the group named by the primaryGroupID attribute. It keeps the domain part of the
        /// object's SID, puts the RID in its place and searches for a group with that SID. It
        /// returns the group's DN, or null when nothing matches or anything fails.
        /// </summary>
        protected string GetPrimaryGroup(DirectoryEntry directoryEntry)
        {
            string originalPath = directoryEntry.Path;
            try
            {
                List<byte> objectSid = directoryEntry.Properties.Contains("objectSid") ?
                         directoryEntry.Properties["objectSid"].Value.ObjectToEnumerable<byte>().ToList() : new List<byte>(0);

                // A missing primaryGroupID throws KeyNotFoundException and a non-int value throws
                // on the unboxing cast. Both are caught below, logged, and give null.
                int rid = (int)_adValues["primaryGroupID"];
                if (objectSid != null && objectSid.Count >= 4 && rid > 0)
                {
                    string baseSid;
                    baseSid = "";
                    // Copies every byte except the last four, which hold the object's own RID, as
                    // backslash-escaped hex, which is the byte form an LDAP filter accepts for
                    // objectSID.
                    for (int y = 0; y < objectSid.Count - 4; y++)
                    {
                        baseSid = baseSid + "\\" + objectSid[y].ToString("x2");
                    }
                    // Appends the RID as four little-endian bytes. For example, rid 513 (0x201)
                    // gives "\01\02\00\00": the low byte first, then each shift by 8 exposes the
                    // next byte.
                    for (int y = 0; y < 4; y++)
                    {
                        baseSid = baseSid + "\\" + (rid & 0xFF).ToString("x2");
                        rid = rid >> 8;
                    }

                    using (DirectorySearcher searcher = new DirectorySearcher())
                    {
                        string dirPath = directoryEntry.Path;
                        int pos = dirPath.IndexOf("://", StringComparison.Ordinal);
                        pos = (pos < 0 ? 0 : pos + 3);
                        dirPath = dirPath.Substring(pos);
                        pos = dirPath.IndexOf("/", StringComparison.Ordinal);
                        pos = (pos < 0 ? dirPath.Length : pos);
                        dirPath = dirPath.Remove(pos);
                        // This changes the caller's DirectoryEntry; the finally block puts the
                        // original path back on every exit path, including exceptions.
                        directoryEntry.Path = "LDAP://" + dirPath;
                        searcher.SearchRoot = directoryEntry;
                        searcher.Filter = "(&(objectCategory=Group)(objectSID=" + baseSid + "))";
                        searcher.PropertiesToLoad.Add("distinguishedName");
                        SearchResult groupResult = searcher.FindOne();
                        if (groupResult != null)
                        {
                            return (string)groupResult.Properties["distinguishedName"][0];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.DBG(e, "ADObject get primary group for " + DistinguishedName);
            }
            finally
            {
                directoryEntry.Path = originalPath;
            }
            return null;
        }

        /// <summary>
        /// Lists the DNs of objects whose primaryGroupID equals the value taken from this object's
        /// SID. It returns an empty list when that value is not positive or when any step throws,
        /// and it restores the entry's path the same way GetPrimaryGroup does.
        /// </summary>
        protected IEnumerable<string> GetPrimaryMembers(DirectoryEntry directoryEntry)
        {
            string originalPath = directoryEntry.Path;
            List<string> relatives = new List<string>();

            try
            {
                List<byte> bSid = directoryEntry.Properties.Contains("objectSid") ?
                           directoryEntry.Properties["objectSid"].Value.ObjectToEnumerable<byte>().ToList() : new List<byte>();

                int primaryGroupID = 0;
                // Reads the last four SID bytes from the end backwards, each shifted under the
                // next. Trailing bytes 01 02 00 00 give 0, 0, 0x02 and then (0x02 << 8) + 0x01 =
                // 513. A SID shorter than four bytes throws here and ends with an empty result.
                for (int k = 1; k <= 4; k++)
                {
                    primaryGroupID = (primaryGroupID << 8) + bSid[bSid.Count - k];
                }
                if (primaryGroupID > 0)
                {
                    using (DirectorySearcher searcher = new DirectorySearcher())
                    {
                        string dirPath = directoryEntry.Path;
                        int pos = dirPath.IndexOf("://", StringComparison.Ordinal);
                        pos = (pos < 0 ? 0 : pos + 3);
                        dirPath = dirPath.Substring(pos);
                        pos = dirPath.IndexOf("/", StringComparison.Ordinal);
                        pos = (pos < 0 ? dirPath.Length : pos);
                        dirPath = dirPath.Remove(pos);
                        directoryEntry.Path = "LDAP://" + dirPath;
                        searcher.SearchRoot = directoryEntry;
                        // With 513 this builds the filter "(primaryGroupID=513)".
                        searcher.Filter = $"({"primaryGroupID"}={primaryGroupID})";
                        searcher.PropertiesToLoad.Add("distinguishedName");
                        using (SearchResultCollection searchResults = searcher.FindAll())
                        {
                            foreach (SearchResult groupResult in searchResults)
                            {
                                relatives.Add((string)groupResult.Properties["distinguishedName"][0]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.DBG(e, "ADObject get primary group for " + DistinguishedName);
            }
            finally
            {
                directoryEntry.Path = originalPath;
            }
            return relatives;
        }

        /// <summary>
        /// Looks up an existing row by sAMAccountName and Domain without writing anything. A result
        /// of 0 or less leaves ObjectId as it was, normally -1. Reading _adValues directly throws
        /// if sAMAccountName was never loaded.
        /// </summary>
        protected void FindObjectId(IDbConnection sqlConnection)
        {
            var id = ServiceStart.ScanConfig.SqlRepository.GetAdObjectId(DB.Instance, sqlConnection, _adValues["sAMAccountName"].ToString(), Domain);
            if (id > 0)
            {
                SetObjectId(id);
            }
        }

        /// <summary>
        /// The order matters: WriteObject sets ObjectId, and every later step uses it and does
        /// nothing while it is not positive. An object that fails IsValid writes nothing and is not
        /// added to the relative cache.
        /// </summary>
        public void WriteToDb(IDbConnection sqlConnection, DateTime scanTime)
        {
            if (!IsValid())
            {
                return;
            }

            SetObjectId(WriteObject(sqlConnection, scanTime));
            WriteSubtype(sqlConnection);

            SaveAdProperties(sqlConnection, scanTime);
            // This is an exact type match, so a class derived from AdComputer would not save
            // recovery keys.
            if (GetType() == typeof(AdComputer))
            {
                SaveBitlockerRecoveryKeys(sqlConnection);
            }

            // Registers the written object so that FindRelatives can resolve it by DN without
            // another directory lookup.
            AdRelative.AddToCache(this);
        }

        /// <summary>
        /// Returns the tblADObjects key for this object, or -1 when sAMAccountName or Domain is
        /// missing. In that case it writes nothing, only a debug line. The adapter is disposed in
        /// every case.
        /// </summary>
        protected int WriteObject(IDbConnection sqlConnection, DateTime scanTime)
        {
            var adapter = DB.Instance.NewDbDataAdapter();
            int id = -1;
            try
            {
                if (_adValues?["sAMAccountName"] != null && !string.IsNullOrWhiteSpace(Domain))
                {
                    // Passes both a lookup statement and an insert statement keyed on
                    // sAMAccountName and Domain, and the returned id is then used to reload the
                    // full row.
                    id = DB.Instance.GetUniqueKey(sqlConnection,
                         "SELECT ADObjectID FROM tblADObjects WHERE sAMAccountName=@sAMAccountName AND Domain=@Domain",
                         "INSERT INTO tblADObjects (sAMAccountName,Domain) VALUES (@sAMAccountName, @Domain)", DB.Instance.NewDBParameter("@sAMAccountName", _adValues["sAMAccountName"].ToString()), DB.Instance.NewDBParameter("@Domain", Domain));
                    using (DataTable data = new DataTable())
                    {
                        adapter.SelectCommand = DB.Instance.NewDbCommand($"select * from tblADObjects where ADObjectID=@id", sqlConnection);
                        DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@id", id);
                        adapter.Fill(data);

                        // Assumes the id just returned has a row; the translated columns are then
                        // overwritten in place and saved through the adapter.
                        var row = data.Rows[0];
                        row.BeginEdit();
                        foreach (string key in ObjectAdToDbTranslation.Keys)
                        {
                            if (_adValues.Keys.Contains(key))
                            {
                                row[ObjectAdToDbTranslation[key]] = _adValues[key];
                            }
                            else
                            {
                                row[ObjectAdToDbTranslation[key]] = null;
                            }
                        }
                        row.EndEdit();
                        DataTableSaver.UpdateTable(adapter, "ADObjects", data, sqlConnection, false);
                        ServiceStart.ScanConfig.SqlRepository.UpdateAdObjectLastScanned(DB.Instance, sqlConnection, id);
                    }
                }
                else {
                    string debug = _adValues?["sAMAccountName"] != null ? $"sAMAccountName: {_adValues["sAMAccountName"]}" : "sAMAccountName is empty";
                    debug += string.IsNullOrWhiteSpace(Domain) ? " - Domain is empty" : " - Domain: " + Domain;
                    Logger.DBG("Cannot write AD Object: " + debug);
                }
            }
            finally
            {
                adapter.Dispose();
            }
            return id;
        }

        /// <summary>
        /// Loads this object's row from SubtypeTableName and either creates it or refreshes it from
        /// SubtypeDict. It does nothing while ObjectId is negative.
        /// </summary>
        protected virtual void WriteSubtype(IDbConnection sqlConnection)
        {
            if (ObjectId < 0)
            {
                return;
            }

            DataTable data;
            using (var adapter = DB.Instance.NewDbDataAdapter())
            {
                data = new DataTable();
                using (data)
                {
                    adapter.SelectCommand = DB.Instance.NewDbCommand($"select * from " + SubtypeTableName + " where ADObjectID=@ADObjectID", sqlConnection);
                    DB.Instance.AddParameterWithValue(adapter.SelectCommand, "@ADObjectID", ObjectId);
                    adapter.Fill(data);
                    // On insert, only mapped fields that were loaded and exist as columns are
                    // filled; every other column keeps the DataTable default.
                    if (data.Rows.Count == 0)
                    {
                        DataRow newRow = data.NewRow();
                        newRow["ADObjectID"] = ObjectId;
                        foreach (var adField in SubtypeDict.Where(e => _adValues.Keys.Contains(e.ADName)))
                        {
                            if (data.Columns.Contains(adField.SQLName))
                            {
                                newRow[adField.SQLName] = adField.Trim(_adValues[adField.ADName]);
                            }
                        }
                        data.Rows.Add(newRow);
                    }
                    else
                    {
                        DataRow row = data.Rows[0];
                        row.BeginEdit();
                        // On update, a mapped field that was not loaded in this scan is set to
                        // DBNull, so values that disappeared from AD are cleared in the table.
                        foreach (var adField in SubtypeDict)
                        {
                            var sqlField = adField.SQLName;
                            try
                            {
                                // A failure on one column is swallowed, so that column keeps its
                                // old value and the remaining fields are still written.
                                if (data.Columns.Contains(sqlField))
                                {
                                    if (_adValues.ContainsKey(adField.ADName))
                                    {
                                        row[sqlField] = adField.Trim(_adValues[adField.ADName]);
                                    }
                                    else
                                    {
                                        row[sqlField] = DBNull.Value;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        row.EndEdit();
                    }

                    // Saves either the new row or the edited row through the same adapter.
                    DataTableSaver.UpdateTable(adapter, SubtypeTableName, data, sqlConnection, false);

                    //Setting id without checking if it is valid or refreshed
                    if (ObjectId < 0)
                    {
                        if (DB.Instance.IsSqlServer)
                        {
                            SetObjectId(int.Parse(DB.Instance.GetAutogeneratedKeyForTable(sqlConnection, SubtypeTableName).ToString()));
                        }
                        else
                        {
                            SetObjectId(int.Parse(DB.Instance.GetCompactAutogeneratedKey(sqlConnection).ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subtypes override this to stop WriteToDb before anything is written; the base accepts
        /// every object.
        /// </summary>
        protected virtual bool IsValid()
        {
            //Keep it a simple default implementation
            return true;
        }

        /// <summary>
        /// Convenience wrapper that runs the batch version for this object alone, so it takes the
        /// same static lock.
        /// </summary>
        public void WriteRelationsToDb(ILdapConnectionCreator ldapConnectionCreator, string username, string pass, ITsysASServersCachedRow serverSettings, IDbConnection conn, LogSection logSection)
        {
            WriteRelationsToDb(new[] { this }, ldapConnectionCreator, username, pass, serverSettings, conn, logSection);
        }

        /// <summary>
        /// For each object this loads its stored relations once, resolves members, groups, manager
        /// and managed objects by DN, and writes only the differences. The whole batch runs under
        /// one lock because every cache it reads and changes is static.
        /// </summary>
        public static void WriteRelationsToDb(IEnumerable<ADObject> objects, ILdapConnectionCreator ldapConnectionCreator, string username, string pass, ITsysASServersCachedRow serverSettings, IDbConnection conn, LogSection logSection)
        {
            lock (DatabaseRelationsCacheLocker)
            {
                foreach (var adObject in objects)
                {
                    var objectId = adObject.ObjectId;
                    AdRelative MatchedManager;

                    // The first visit for an ObjectId pulls its child/parent rows and its manager
                    // id into the caches; later visits trust the caches.
                    if (!DatabaseRelationsCached.Contains(adObject.ObjectId))
                    {
                        using (var dataTable = ServiceStart.ScanConfig.SqlRepository.GetAdObjectRelations(DB.Instance, conn, adObject.ObjectId))
                        {
                            foreach (DataRow dataRow in dataTable.Rows)
                            {
                                var cachedRelation = new Relation<int>((int)dataRow["ChildAdObjectID"], (int)dataRow["ParentAdObjectID"]);
                                if (!DatabaseChildParentCache.Contains(cachedRelation))
                                {
                                    DatabaseChildParentCache.Add(cachedRelation);
                                }
                            }
                        }

                        using (var dataTable = ServiceStart.ScanConfig.SqlRepository.GetAdObject(DB.Instance, conn, adObject.ObjectId))
                        {
                            foreach (DataRow dataRow in dataTable.Rows)
                            {
                                // A later row for the same ADObjectID overwrites an earlier one,
                                // so the cache keeps the last manager id read.
                                DatabaseManagedManagerCache[(int)dataRow["ADObjectID"]] = (int)dataRow["ManagerADObjectId"];
                            }
                        }

                        DatabaseRelationsCached.Add(adObject.ObjectId);
                    }

                    // Relations are built as (child, parent), matching the column order read
                    // above. Members make this object the parent, and only relatives that resolved
                    // to a stored id (> 0) count.
                    List<Relation<int>> Members = new List<Relation<int>>(adObject.FindRelatives(adObject._children, ldapConnectionCreator, username, pass, serverSettings, conn, logSection).Where(e => e.ObjectId > 0).Select(e => new Relation<int>(e.ObjectId, objectId)));
                    List<Relation<int>> Parents = new List<Relation<int>>(adObject.FindRelatives(adObject._parents, ldapConnectionCreator, username, pass, serverSettings, conn, logSection).Where(e => e.ObjectId > 0).Select(e => new Relation<int>(objectId, e.ObjectId)));

                    var dbList = new List<Relation<int>>(DatabaseChildParentCache.GetRelations(adObject.ObjectId));
                    var scanList = new List<Relation<int>>(Members); scanList.AddRange(Parents);

                    // After reconciliation, the loops below treat whatever remains in dbList as
                    // stale and delete it, and whatever remains in scanList as current and write
                    // it.
                    DataSetSync.ReconcileSorted(dbList, scanList);
                    foreach (Relation<int> p in dbList)
                    {
                        ServiceStart.ScanConfig.SqlRepository.DeleteAdObjectRelation(DB.Instance, conn, p.Parent, p.Child);
                        DatabaseChildParentCache.Remove(p);
                    }

                    foreach (Relation<int> r in scanList)
                    {
                        // The delete before each insert keeps the pair from being stored twice if
                        // it already exists in the table.
                        ServiceStart.ScanConfig.SqlRepository.DeleteAdObjectRelation(DB.Instance, conn, r.Parent, r.Child);
                        ServiceStart.ScanConfig.SqlRepository.InsertAdObjectRelation(DB.Instance, conn, r.Parent, r.Child);
                        DatabaseChildParentCache.Add(r);
                    }

                    // A blank manager clears the stored link, but only when the cache says one
                    // exists, which saves an update for objects that never had one.
                    if (string.IsNullOrWhiteSpace(adObject.Manager))
                    {
                        if (DatabaseManagedManagerCache.ContainsKey(adObject.ObjectId))
                        {
                            DB.Instance.ExecuteNonQuery(conn, $"UPDATE {adObject.SubtypeTableName} SET ManagerADObjectId=null WHERE ADObjectId=@ADObjectId", DB.Instance.NewDBParameter("@ADObjectId", adObject.ObjectId));
                            DatabaseManagedManagerCache.Remove(adObject.ObjectId);
                        }
                    }
                    else
                    {
                        MatchedManager = adObject.FindRelatives(new[] { adObject.Manager }, ldapConnectionCreator, username, pass, serverSettings, conn, logSection).FirstOrDefault();
                        if (MatchedManager != null && MatchedManager.ObjectId > 0)
                        {
                            // The update runs only when the cache has no entry or holds a
                            // different manager id, so unchanged links cost no write.
                            if (!DatabaseManagedManagerCache.ContainsKey(adObject.ObjectId) || DatabaseManagedManagerCache[adObject.ObjectId] != MatchedManager.ObjectId)
                            {
                                DB.Instance.ExecuteNonQuery(conn, $"UPDATE {adObject.SubtypeTableName} SET ManagerADObjectId=@ManagerADObjectId WHERE ADObjectId=@ADObjectId", DB.Instance.NewDBParameter("@ADObjectId", adObject.ObjectId), DB.Instance.NewDBParameter("@ManagerADObjectId", MatchedManager.ObjectId));
                                DatabaseManagedManagerCache[adObject.ObjectId] = MatchedManager.ObjectId;
                            }
                        }
                    }

                    // Ids currently recorded as managed by this object, to be compared with what
                    // the scan found.
                    var toRemove = new List<int>(DatabaseManagedManagerCache.Where(e => e.Value == objectId).Select(e => e.Key));
                    var managedByThis = new List<AdRelative>(adObject.FindRelatives(adObject._managed, ldapConnectionCreator, username, pass, serverSettings, conn, logSection).Where(e => e.ObjectId > 0));
                    DataSetSync.ReconcileSorted(toRemove, managedByThis, new ObjectIdComparer());

                    foreach (var difference in toRemove)
                    {
                        // A bare id does not tell which subtype table holds it, so all three
                        // tables are cleared; rows of the other kinds simply match nothing.
                        DB.Instance.ExecuteNonQuery(conn, "UPDATE tblADUsers     SET ManagerADObjectId=NULL WHERE ADObjectId=@ADObjectId", DB.Instance.NewDBParameter("@ADObjectId", difference));
                        DB.Instance.ExecuteNonQuery(conn, "UPDATE tblADGroups    SET ManagerADObjectId=NULL WHERE ADObjectId=@ADObjectId", DB.Instance.NewDBParameter("@ADObjectId", difference));
                        DB.Instance.ExecuteNonQuery(conn, "UPDATE tblADComputers SET ManagerADObjectId=NULL WHERE ADObjectId=@ADObjectId", DB.Instance.NewDBParameter("@ADObjectId", difference));
                        DatabaseManagedManagerCache.Remove(difference);
                    }

                    // Each managed relative is written to its own subtype table, and the cache is
                    // updated to match.
                    foreach (AdRelative relative in managedByThis)
                    {
                        DB.Instance.ExecuteNonQuery(conn, $"UPDATE {relative.SubtypeTableName} SET ManagerADObjectId=@ManagerADObjectId WHERE ADObjectId=@ADObjectId", DB.Instance.NewDBParameter("@ADObjectId", relative.ObjectId), DB.Instance.NewDBParameter("@ManagerADObjectId", adObject.ObjectId));
                        DatabaseManagedManagerCache[relative.ObjectId] = adObject.ObjectId;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves distinguished names into AdRelative entries. Each DN is checked in the shared
        /// cache first, then read from the directory with the caller's credentials for its own
        /// domain, or with stored credentials for other domains. Blank names, duplicates,
        /// unsupported classes and any failure are skipped, so the result can be shorter than the
        /// input.
        /// </summary>
        protected IEnumerable<AdRelative> FindRelatives(IEnumerable<string> relatives, ILdapConnectionCreator ldapConnectionCreator, string username, string pass, ITsysASServersCachedRow serverSettings, IDbConnection conn, LogSection logSection)
        {
            // keyRing is local to this call. It remembers the credential that worked per domain,
            // or null once every credential has failed, so later DNs in the same domain reuse the
            // result.
            Dictionary<string, ICredential> keyRing = new Dictionary<string, ICredential>(StringComparer.OrdinalIgnoreCase); // key: domain || credential
            List<AdRelative> adRelatives = new List<AdRelative>();
            foreach (string fqdn in relatives)
            {
                if (string.IsNullOrWhiteSpace(fqdn))
                {
                    continue;
                }

                AdRelative relative = AdRelative.GetFromCache(fqdn);
                if (relative != null)
                {
                    if (!adRelatives.Contains(relative))
                    {
                        adRelatives.Add(relative);
                    }
                    continue;
                }
                DirectoryEntry memberDirectoryEntry = null;
                try
                {
                    string searchPath = null;
                    // Keeps the domain suffix of the DN in lowercase. For example,
                    // "CN=G1,OU=X,DC=corp,DC=local" gives "dc=corp,dc=local", the same key form
                    // GetDomainAdsiToNetbios builds. A DN without "dc=" leaves searchPath null.
                    int dcLocation = fqdn.IndexOf("dc=", System.StringComparison.OrdinalIgnoreCase);
                    if (dcLocation >= 0)
                    {
                        searchPath = fqdn.Substring(dcLocation).ToLowerInvariant();
                    }

                    string domainNetbios = DomainAdsiToNetbios.GetDomainNetBios(searchPath);
                    // An unknown suffix falls back to this object's own domain, which then selects
                    // the caller's credentials below.
                    string relativeDomain = string.IsNullOrWhiteSpace(domainNetbios) ? Domain : domainNetbios;
                    TsysDomainControllersCachedRow dc = ServiceStart.ScanConfig.TsysDomainControllers.GetData(relativeDomain);
                    // Without a configured domain controller, the server name is derived from the
                    // DN itself.
                    string logonServer = dc is null ? StringHelpers.GetDnsDomainFromAdsiPath(fqdn) : dc.DomainControllerDns;
                    // Escapes forward slashes so the DN can be used inside an LDAP path, for
                    // example "CN=A/B" becomes "CN=A\/B".
                    string ldap = fqdn.Replace("/", "\\/");
                    ADObject relativeObject;
                    if (Domain.Equals(relativeDomain, StringComparison.InvariantCultureIgnoreCase))
                    {
                        memberDirectoryEntry = ldapConnectionCreator.GetDirectoryEntry(logSection, logonServer, relativeDomain, username, pass, ldap, AuthenticationTypes.Secure);

                        relativeObject = CreateAdObject(memberDirectoryEntry, relativeDomain, serverSettings);
                    }
                    else
                    {
                        //Iterate credentials with domain fqdn as key to determine whether any credential works
                        if (keyRing.ContainsKey(relativeDomain))
                        {
                            // Found right credential before
                            ICredential credential = keyRing[relativeDomain];
                            // A null value means an earlier DN in this call already tried every
                            // credential for this domain and failed, so this one fails at once and
                            // is logged below.
                            if (credential == null)
                            {
                                // No correct credentialset found for domain. Preceding loop ran through all credentials in keyring, without result.
                                throw new Exception("No correct credentials for domain " + relativeDomain);
                            }
                            memberDirectoryEntry = ldapConnectionCreator.GetDirectoryEntry(logSection, logonServer, relativeDomain, credential.Username, credential.Password.SecureStringToString(), ldap, AuthenticationTypes.Secure);
                            relativeObject = CreateAdObject(memberDirectoryEntry, relativeDomain, serverSettings);
                        }
                        else
                        {
                            // No (correct) credential found for domain yet
                            relativeObject = null;
                            KeyRing credentials = ServiceStart.ScanConfig.CredentialManager.GetAllCredentialsForDomain(relativeDomain);
                            bool credentialFound = false;
                            // Tries the domain's credentials in order and keeps the first one that
                            // both binds and builds an object. Only a COMException with this one
                            // error code moves on to the next credential; anything else stops the
                            // search.
                            foreach (ICredential credential in credentials.Get(CredentialFamily.ScanADsi))
                            {
                                try
                                {
                                    memberDirectoryEntry = ldapConnectionCreator.GetDirectoryEntry(logSection, logonServer, relativeDomain, credential.Username, credential.Password.SecureStringToString(), ldap, AuthenticationTypes.Secure);
                                    relativeObject = CreateAdObject(memberDirectoryEntry, relativeDomain, serverSettings);
                                    credentialFound = true;
                                    keyRing[relativeDomain] = credential;
                                    break;
                                }
                                catch (System.Runtime.InteropServices.COMException ex)
                                {
                                    // Failed because of incorrect credentials for distinguished dir entry - Try next ...

                                    // No incorrect credentials
                                    if (ex.ErrorCode != -2147023570) throw;
                                }
                            }
                            if (!credentialFound)
                            {
                                // No credential found
                                keyRing[relativeDomain] = null;
                                throw new Exception("No correct credentials for domain " + relativeDomain);
                            }
                        }
                    }
                    // CreateAdObject returns null for unsupported classes and skipped accounts;
                    // such DNs are left out and not cached.
                    if (relativeObject is null)
                    {
                        continue;
                    }
                    // The relative's id is looked up in the database without writing, so relatives
                    // never scanned keep -1 and are filtered out by the callers.
                    relativeObject.FindObjectId(conn);
                    relative = new AdRelative(relativeObject);
                    AdRelative.AddToCache(fqdn, relative);

                    if (!adRelatives.Contains(relative))
                    {
                        adRelatives.Add(relative);
                    }
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // Exceptions carrying this error code are skipped without logging; all other
                    // failures are logged. In both cases only this DN is dropped.
                    if (ex.ErrorCode != -2147016646)
                    {
                        Logger.DBG(ex, "ADObject.search: Could not find relative " + fqdn + " of object " + DistinguishedName);
                    }
                    continue;
                }
                catch (Exception ex)
                {
                    Logger.DBG(ex, "ADObject.search: Could not find relative " + fqdn + " of object " + DistinguishedName);
                    continue;
                }
                finally
                {
                    // Disposes the entry even when the loop continues or an exception is handled,
                    // since each DN opens its own entry.
                    memberDirectoryEntry?.Dispose();
                }
            }

            return adRelatives;
        }

        /// <summary>
        /// Maps each schedule's DN suffix (lowercased from the first "dc=") to its NetBIOS domain.
        /// User schedule entries are read second and overwrite ADSI entries with the same suffix;
        /// targets without "dc=" are ignored.
        /// </summary>
        public static Dictionary<string, string> GetDomainAdsiToNetbios()
        {
            var output = new Dictionary<string, string>();
            foreach (var scheduleItem in ServiceStart.ScanConfig.TsysAdsiSchedule.GetData())
            {
                var searchPath = scheduleItem.ScanTarget;
                var dcLocation = searchPath.IndexOf("dc=", StringComparison.OrdinalIgnoreCase);
                if (dcLocation >= 0)
                {
                    searchPath = searchPath.Substring(dcLocation).ToLowerInvariant();
                    output[searchPath] = scheduleItem.NetbiosDomain;
                }
            }

            foreach (var scheduleItem in ServiceStart.ScanConfig.TsysUserSchedule.GetData())
            {
                var searchPath = scheduleItem.ScanTarget;
                var dcLocation = searchPath.IndexOf("dc=", StringComparison.OrdinalIgnoreCase);
                if (dcLocation >= 0)
                {
                    searchPath = searchPath.Substring(dcLocation).ToLowerInvariant();
                    output[searchPath] = scheduleItem.NetbiosDomain;
                }
            }

            return output;
        }

        /// <summary>
        /// Two objects are equal only when they share a runtime type and have the same non-blank
        /// DN, ignoring case. An object with a blank DN is never equal to anything, not even
        /// itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(DistinguishedName) && DistinguishedName.Equals(((ADObject)obj).DistinguishedName, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Lowercasing here keeps the hash consistent with the case-insensitive DN comparison
            // in Equals.
            return DistinguishedName.ToLowerInvariant().GetHashCode();
        }

        /// <summary>
        /// Syncs the stored properties with AdProperties by TypeId: it adds new types, updates
        /// changed values and deletes types not seen in this scan. An empty AdProperties list
        /// removes every stored property for the object.
        /// </summary>
        protected void SaveAdProperties(IDbConnection sqlConnection, DateTime scanTime)
        {
            if (ObjectId <= 0)
                return;

            using (DatabaseContext databaseContext = new DatabaseContext(sqlConnection))
            {
                // Get all the asset's properties from the database
                List<AdProperty> assetPropertiesInDatabase = _adPropertyManager.GetAllByAdObjectId(ObjectId, databaseContext);

                List<AdProperty> adPropertiesToAdd = new List<AdProperty>();

                // Loop through each discovered property to determine what to do with it
                foreach (AdProperty adPropertyItem in AdProperties)
                {
                    // A match is by TypeId only, so at most one stored property per type is
                    // considered.
                    AdProperty existingAdProperty = assetPropertiesInDatabase.FirstOrDefault(e => e.TypeId == adPropertyItem.TypeId);

                    // If no property of the same type exists, it's new
                    if (existingAdProperty == null)
                    {
                        // Assign relation to the asset and store the timestamp of the newly discovered property
                        adPropertyItem.AdObjectId =  ObjectId;
                        adPropertyItem.LastChanged = scanTime;
                        adPropertiesToAdd.Add(adPropertyItem);
                    }
                    else
                    {
                        // AdProperty exists, update the value if it is different
                        if (!string.Equals(existingAdProperty.Value, adPropertyItem.Value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            existingAdProperty.Value = adPropertyItem.Value;
                            existingAdProperty.LastChanged = scanTime;
                            _adPropertyManager.UpdateAndSave(existingAdProperty, databaseContext);
                        }
                    }
                }
                // Add the new properties
                _adPropertyManager.AddAndSave(adPropertiesToAdd, databaseContext);

                // Remove stored properties whose type was not discovered in this scan
                int[] typeIds = AdProperties.Select(e => e.TypeId).ToArray();
                List<AdProperty> assetsPropertiesToRemove = assetPropertiesInDatabase.Where(e => !typeIds.Contains(e.TypeId)).ToList();

                _adPropertyManager.RemoveAndSave(assetsPropertiesToRemove, databaseContext);
            }
        }

        /// <summary>
        /// Replaces the stored recovery keys wholesale: every key is stamped with this ObjectId,
        /// all keys stored for the object are removed, and the current list is added. An empty list
        /// leaves the object with no stored keys.
        /// </summary>
        protected void SaveBitlockerRecoveryKeys(IDbConnection sqlConnection)
        {
            if (ObjectId <= 0)
                return;
            foreach (BitLockerRecoveryKey bitLockerRecoveryKey in _bitLockerRecoveryKeys)
            {
                bitLockerRecoveryKey.AdObjectId = ObjectId;
            }
            using (DatabaseContext databaseContext = new DatabaseContext(sqlConnection))
            {
                Logger.LogSection(LogSection.ScanADsiObject, "Removing old BitLocker recovery keys.");
                _bitLockerRecoveryKeyRepository.RemoveByAdObjectId(ObjectId, databaseContext);
                Logger.LogSection(LogSection.ScanADsiObject, "Saving new BitLocker recovery keys.");
                _bitLockerRecoveryKeyRepository.AddAndSave(_bitLockerRecoveryKeys, databaseContext);
            }
        }

        /// <summary>
        /// Compares a bare object id with an AdRelative's ObjectId in either argument order, so the
        /// manager reconciliation can match the cached id list against resolved relatives.
        /// </summary>
        private sealed class ObjectIdComparer : DataSetSync.ICrossComparer<int, AdRelative>
        {
            public int Compare222(int objectId, AdRelative relative)
            {
                return objectId.CompareTo(relative.ObjectId);
            }

            public int Compare222(AdRelative relative, int objectId)
            {
                return relative.ObjectId.CompareTo(objectId);
            }
        }
    }
}
