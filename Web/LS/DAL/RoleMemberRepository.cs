namespace LS.DAL
{
    /// <summary>
    /// The members of the roles (tsysRoleMembers): user or group names, each overriding the role of
    /// a user's row.
    /// </summary>
    public class RoleMemberRepository
    {
        public void Add(int roleId, string member)
        {
            DB.Execute("INSERT INTO tsysRoleMembers (RoleID, Member) VALUES (@role, @member)", DB.NewDBParameter("@role", roleId), DB.NewDBParameter("@member", member));
        }

        public int Remove(int roleId, string member)
        {
            return DB.Execute("DELETE FROM tsysRoleMembers WHERE RoleID = @role AND Member = @member", DB.NewDBParameter("@role", roleId), DB.NewDBParameter("@member", member));
        }
    }
}
