/// <summary>
/// configuration_HelpdeskSetup_Default class.
/// </summary>
public partial class configuration_HelpdeskSetup_Default {
    
    /// <summary>
    /// DsEmailAccounts field.
    /// </summary>
    public global::System.Data.DataTable DsEmailAccounts;
    
    /// <summary>
    /// DsSetup field.
    /// </summary>
    public global::System.Data.DataRow DsSetup;
    
    /// <summary>
    /// DsFilters field.
    /// </summary>
    public global::System.Data.DataTable DsFilters;
    
    /// <summary>
    /// DsTemplates field.
    /// </summary>
    public global::System.Collections.Generic.Dictionary<int, global::LS.Models.Helpdesk.EmailTemplate> DsTemplates;
    
    /// <summary>
    /// DsRules field.
    /// </summary>
    public global::System.Data.DataTable DsRules;
    
    /// <summary>
    /// DsAutomaticClose field.
    /// </summary>
    public global::System.Collections.Generic.Dictionary<int, global::LS.Models.Helpdesk.AutomaticClosingRule> DsAutomaticClose;
    
    /// <summary>
    /// scanservers field.
    /// </summary>
    public global::System.Data.DataTable scanservers;
    
    /// <summary>
    /// hasherror field.
    /// </summary>
    public bool hasherror;
    
    /// <summary>
    /// BasicAuthenticationConfigured field.
    /// </summary>
    public bool BasicAuthenticationConfigured;
}
