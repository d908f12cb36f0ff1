/*
 * Holds a small snapshot of a scanned directory object: domain, account name, subtype table and
 * object id. It also keeps a process-wide cache of these snapshots keyed by distinguished name.
 * All cache reads and writes take one shared lock. Entries expire 20 hours after their snapshot
 * was created, using the database clock from IDateTimeService.
 */
using System;
using System.Collections.Generic;
using PrineMex.Utilities;

namespace PrineMex.AD
{
    public class AdRelative : IComparable
    {
        private readonly string _SAMName;
        private readonly string _Domain;
        private readonly string _SubtypeName;
        private readonly int _ObjectId;
        /// <summary>
        /// Set when the object is built; GetFromCache compares it with the current database time to
        /// decide whether the entry has expired.
        /// </summary>
        private readonly DateTime _TimeStamp = _dateTimeService.GetDatabaseDateTime();
        private static readonly IDateTimeService _dateTimeService = DiContainer.GetInstance<IDateTimeService>();
        /// <summary>
        /// Twenty hours: an entry made at 08:00 is discarded by the first lookup at or after 04:00
        /// the next day.
        /// </summary>
        private static readonly TimeSpan _CacheTime = new TimeSpan(20, 0, 0);
        private static readonly object _cacheLock = new object();
        /// <summary>
        /// Distinguished-name keys match regardless of case.
        /// </summary>
        private static readonly Dictionary<string, AdRelative> _cache = new Dictionary<string, AdRelative>(StringComparer.InvariantCultureIgnoreCase);

        public AdRelative(ADObject obj)
        {
            _Domain = obj.Domain;
            _SAMName = obj.SAMAccountName;
            _SubtypeName = obj.SubtypeTableName;
            _ObjectId = obj.ObjectId;
        }

        public string SAMAccountName { get { return _SAMName; } }
        public string Domain { get { return _Domain; } }
        public string SubtypeTableName { get { return _SubtypeName; } }
        public int ObjectId { get { return _ObjectId; } }

        public override bool Equals(object obj)
        {
            var rel = obj as AdRelative;
            // Two relatives are equal when domain and account name match, ignoring case; the
            // object id and subtype are not compared.
            return rel != null && string.Equals(Domain, rel.Domain, StringComparison.InvariantCultureIgnoreCase) && string.Equals(SAMAccountName, rel.SAMAccountName, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Lowercasing "domain\account" keeps the hash consistent with the case-insensitive
            // Equals.
            return ToString().ToLowerInvariant().GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // Orders by object id only; the argument must be a non-null AdRelative or the cast or
            // member access throws.
            return ObjectId.CompareTo(((AdRelative)obj).ObjectId);
        }

        public override string ToString()
        {
            return Domain + "\\" + SAMAccountName;
        }

        public static void AddToCache(ADObject obj)
        {
            AddToCache(obj.DistinguishedName, new AdRelative(obj));
        }

        public static void AddToCache(string distName, AdRelative obj)
        {
            lock (_cacheLock)
            {
                // An existing entry is replaced only when its object id is zero or negative, so an
                // entry that already has a real id keeps it until it expires.
                if (!_cache.ContainsKey(distName) || _cache[distName].ObjectId <= 0)
                {
                    _cache[distName] = obj;
                }
            }
        }

        public static AdRelative GetFromCache(string distName)
        {
            lock (_cacheLock)
            {
                if (!_cache.ContainsKey(distName))
                    return null;

                var value = _cache[distName];
                // Expired or null entries are removed as they are found, so a later AddToCache can
                // store a fresh snapshot.
                if (value == null || value._TimeStamp.Add(_CacheTime) <= _dateTimeService.GetDatabaseDateTime())
                {
                    _cache.Remove(distName);
                    return null;
                }

                return value;
            }
        }
    }
}
