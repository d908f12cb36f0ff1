/*
 * Hands page loading to HelpdeskUsersActions.Load, passing the sender, event arguments and two
 * tables for it to fill by reference; the other fields are set when the page is constructed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using LS.Controllers;
using LS.DAL;
using LS.Enums;
using LS.CF;


public partial class configuration_HelpdeskUsers_HelpdeskUsersActions : LS.NoViewStatePage
{
    public RoleMemberController RoleMemberController = new RoleMemberController(new RoleMemberRepository());
    public DataTable data = new DataTable();
    public DataTable userdoms = new DataTable();
    /// <summary>
    /// A missing cache entry gives null, while an entry of another type throws during construction.
    /// </summary>
    public LS.License license = (LS.License)CacheController.GetFromCache(CacheItem.License);

    protected void Page_Load(object sender, EventArgs e)
    {
        HelpdeskUsersActions.Load(sender, e, ref data, ref userdoms);
    }
}
