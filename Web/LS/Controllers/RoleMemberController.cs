using System.Linq;
using LS.DAL;

namespace LS.Controllers
{
    public class RoleMemberController
    {
        private readonly RoleMemberRepository repository;

        public RoleMemberController(RoleMemberRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Makes the user or group (DOMAIN\name) a member of the role: null when done, else why not
        /// (an unknown role, no name, or a member already).
        /// </summary>
        public string AddMember(int roleId, string member)
        {
            member = member?.Trim();
            var role = WebroleController.GetCachedWebRoles().TryGetValue(roleId, out var found) ? found : null;
            var refused = role == null ? "The role was not found." : string.IsNullOrEmpty(member) ? "Please enter a user or group name."
                : role.Members.Any(known => string.Equals(known, member, System.StringComparison.OrdinalIgnoreCase)) ? member + " is a member of the role already." : null;
            if (refused == null)
            {
                this.repository.Add(roleId, member);
            }

            return refused;
        }

        /// <summary>
        /// Ends the membership: null when done, else why not.
        /// </summary>
        public string RemoveMember(int roleId, string member)
        {
            return this.repository.Remove(roleId, member ?? string.Empty) > 0 ? null : "The member was not found.";
        }
    }
}
