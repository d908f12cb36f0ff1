/*
 * Builds the scan-target popup form in code during page init: an HtmlForm holding two radio
 * buttons that share one group, with the first preselected. BuildScanTargetForm assigns the
 * designer fields, so other page code reaches these controls through them.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Scanning_ScanningMethods_ScanningServerActions
{
    protected override void OnInit(EventArgs e)
    {
        Controls.Add(BuildScanTargetForm());
        base.OnInit(e);
    }

    private HtmlForm BuildScanTargetForm()
    {
        acteditscantargetFrm = new HtmlForm();
        acteditscantargetFrm.ID = "acteditscantargetFrm";
        acteditscantargetFrm.Attributes["class"] = "frmConfigPopup";

        editExistingAwsCredential = BuildCredentialOption("editExistingAwsCredential");
        // Both options share the awsCredentials group, so checking the other one clears this
        // default.
        editExistingAwsCredential.Checked = true;
        acteditscantargetFrm.Controls.Add(editExistingAwsCredential);

        editNewAwsCredential = BuildCredentialOption("editNewAwsCredential");
        acteditscantargetFrm.Controls.Add(editNewAwsCredential);

        return acteditscantargetFrm;
    }

    private RadioButton BuildCredentialOption(string id)
    {
        RadioButton option = new RadioButton();
        option.ApplyStyleSheetSkin(this);
        option.ID = id;
        option.Text = "";
        // The shared group name makes the two options mutually exclusive.
        option.GroupName = "awsCredentials";
        option.Attributes["style"] = "margin-left: 15px;";
        return option;
    }
}
