/*
 * Each page load replaces the public ViewModel with the result of CloudOptions.LoadActions, and
 * the protected fields give the code-behind typed access to the dialogs' forms and inputs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LS;
using LS.CF;
using LS.Models.ViewModels;
using Ralvorix.Web.APIInterface;

public partial class configuration_LinkWithCloudSite_LinkWithCloudSiteActions : NoViewStatePage
{
    /// <summary>
    /// This is null until Page_Load assigns it, and it is reloaded on every request rather than
    /// kept between postbacks.
    /// </summary>
    public CloudOptionsViewModel ViewModel;

    // The dialogs' forms and the link form's fields, which the compiled page (048) builds.
    protected HtmlForm confirmunlinkinstallationForm, confirmretryinitialpushForm, CheckPrerequisitesForm, addCloudConfigurationForm;
    protected HtmlInputText displayName, description;
    protected HtmlInputHidden selectedDuplicateSiteKeys;
    protected HtmlInputCheckBox enableAutoUpdateCheckbox;

    protected void Page_Load(object sender, EventArgs e)
    {
        ViewModel = CloudOptions.LoadActions();
    }
}
