using System;
using System.Collections.Generic;
using System.Web;

namespace LS
{
    /// <summary>
    /// The report designers (query builders) that the user's session opened, by id, with when a page last
    /// asked to keep each (SessionHeartbeat.ashx?aqb=ID).
    /// </summary>
    public class AqbIdStore
    {
        public Dictionary<string, DateTime> LastKept { get; } = new Dictionary<string, DateTime>();

        public void KeepAqbAlive(string id)
        {
            this.LastKept[id] = DateTime.Now;
        }

        /// <summary>
        /// The session's store, made when first asked for.
        /// </summary>
        internal static AqbIdStore OfSession()
        {
            var session = HttpContext.Current.Session;
            if (!(session["AqbIdStore"] is AqbIdStore store))
            {
                session["AqbIdStore"] = store = new AqbIdStore();
            }

            return store;
        }
    }
}
