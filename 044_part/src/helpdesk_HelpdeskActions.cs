using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/// <summary>
/// Page class for helpdesk/HelpdeskActions.aspx
/// </summary>
public partial class helpdesk_HelpdeskActions : LS.NoViewStatePage, IReadOnlySessionState, IRequiresSessionState
{
    /// <summary>
    /// Control 'frmAssignTicket'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmAssignTicket;
    
    /// <summary>
    /// Control 'frmchangetypes'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmchangetypes;
    
    /// <summary>
    /// Control 'frmchangepriorities'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmchangepriorities;
    
    /// <summary>
    /// Control 'frmrenamefilter'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmrenamefilter;
    
    /// <summary>
    /// Control 'addassetfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm addassetfrm;
    
    /// <summary>
    /// Control 'edittickfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm edittickfrm;
    
    /// <summary>
    /// Control 'selectknowledgefrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm selectknowledgefrm;
    
    /// <summary>
    /// Control 'editnotefrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm editnotefrm;
    
    /// <summary>
    /// Control 'frmedittickclient'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmedittickclient;
    
    /// <summary>
    /// Control 'editnotehistoryfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm editnotehistoryfrm;
    
    /// <summary>
    /// Control 'changeslafrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm changeslafrm;
    
    /// <summary>
    /// Control 'customslafrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm customslafrm;
    
    /// <summary>
    /// Control 'customfieldselect'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm customfieldselect;
    
    /// <summary>
    /// Control 'duplicateticketfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm duplicateticketfrm;
    
    /// <summary>
    /// Control 'addfromoutsidefrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm addfromoutsidefrm;
    
    /// <summary>
    /// Control 'addassetnewticketfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm addassetnewticketfrm;
    
    /// <summary>
    /// Control 'selectclientfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm selectclientfrm;
    
    /// <summary>
    /// Control 'removeccclientfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm removeccclientfrm;
    
    /// <summary>
    /// Control 'frmSelectSubscriber'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmSelectSubscriber;
    
    /// <summary>
    /// Control 'submitemailfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm submitemailfrm;
    
    /// <summary>
    /// Control 'selecttemplatefrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm selecttemplatefrm;
    
    /// <summary>
    /// Control 'changefooterfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm changefooterfrm;
    
    /// <summary>
    /// Control 'frmAddSubscription'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmAddSubscription;
    
    /// <summary>
    /// Control 'frmAddCustomFollowup'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmAddCustomFollowup;
    
    /// <summary>
    /// Control 'addtemplatefrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm addtemplatefrm;
    
    /// <summary>
    /// Control 'addclientfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm addclientfrm;
    
    /// <summary>
    /// Control 'frmChangeteams'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmChangeteams;
    
    /// <summary>
    /// Control 'frmEditDescription'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmEditDescription;
    
    /// <summary>
    /// Control 'editsubjecthistoryfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm editsubjecthistoryfrm;
    
    /// <summary>
    /// Control 'settimeworkedfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm settimeworkedfrm;
    
    /// <summary>
    /// Control 'selectcustomfieldsfrm'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm selectcustomfieldsfrm;
    
    /// <summary>
    /// Control 'frmchangetemplatetext'.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected HtmlForm frmchangetemplatetext;
}
