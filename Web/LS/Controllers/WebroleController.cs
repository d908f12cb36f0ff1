using System.Collections.Generic;
using System.Data;
using System.Linq;
using LS.Models;

namespace LS.Controllers
{
    public static class WebroleController
    {
        /// <summary>
        /// The roles by their id, with their members, read once a request.
        /// </summary>
        public static Dictionary<int, WebRole> GetCachedWebRoles()
        {
            // HttpContext.Items lives for one request, so each request reads the roles anew. Calls
            // within a request share one dictionary.
            var items = System.Web.HttpContext.Current.Items;
            if (!(items["LS.WebRoles"] is Dictionary<int, WebRole> roles))
            {
                // A role with no members gets an empty list, since the lookup yields an empty
                // sequence for a missing key. Members come sorted by name.
                var members = DB.ExecuteDataset("SELECT RoleID, Member FROM tsysRoleMembers ORDER BY Member").AsEnumerable().ToLookup(row => row.Field<int>("RoleID"), row => row.Field<string>("Member"));
                // ToDictionary throws if tsysRoles returns the same RoleID twice.
                items["LS.WebRoles"] = roles = DB.ExecuteDataset("SELECT RoleID, Name FROM tsysRoles ORDER BY Name").AsEnumerable()
                    .ToDictionary(row => row.Field<int>("RoleID"), row => new WebRole { RoleID = row.Field<int>("RoleID"), Name = row.Field<string>("Name"), Members = members[row.Field<int>("RoleID")].ToList() });
            }

            return roles;
        }
    }
}
