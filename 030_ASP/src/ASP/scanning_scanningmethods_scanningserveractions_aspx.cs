/*
 * Writes the HTML form for adding a scanning target to an HtmlTextWriter, mixing fixed markup with
 * values read from the page and with server controls taken by position from a container. A
 * target-type drop-down comes first. The rows after it carry CSS classes such as DomainAS,
 * IPAddress, awsinfo or office365v2info, one class per group of fields, and only a few parts
 * depend on a feature toggle or on a list being empty. Asset groups, asset types, reports, AWS
 * credentials, AWS regions and cloud-service credentials are read from page members and written as
 * options, checkboxes or rows, and each value from data or from a call that goes to the writer
 * passes through HtmlEncode. The container must hold at least 33 controls, indexes 0 to 32, in the
 * order their slots appear. The method ends by running a second page into the response through
 * Server.Execute.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Ralvorix.FeatureToggles;
using LS.Models;
using LS.Models.AWS;
using LS.Enums;
using LS.Extensions;
using System.Configuration;
using System.Web.UI.HtmlControls;
using LS;

namespace ASP
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Specialized;
    using global::System.Configuration;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Web;
    using global::System.Web.Security;
    using global::System.Web.UI;
    using global::System.Web.UI.WebControls;
    using global::System.Web.UI.WebControls.WebParts;
    using global::System.Web.UI.HtmlControls;

    public partial class scanning_scanningmethods_scanningserveractions_aspx : global::Scanning_ScanningMethods_ScanningServerActions, System.Web.IHttpHandler
    {
        /// <summary>
        /// Renders the whole form in one pass from top to bottom, so output order is markup order,
        /// and moving a block means moving its Write calls together with any RenderControl call
        /// inside it. parameterContainer supplies server controls by fixed index, and each
        /// Controls[n] is drawn at one spot: 0 in the domain row, 13 and 14 for IP start and end,
        /// 23 to 29 beside the seven schedule times. Inserting a control into the container shifts
        /// every later index and puts those controls in the wrong rows.
        /// </summary>
        private void __Renderaddscanningtargetfrm(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer)
        {
            // Opens the outer table with a fixed layout, a 470px width and a 175px label column.
            // The warning image next to Target Type carries the classes unlimitedassetswarning and
            // hide, the same pair as the table written at the very end of this method.
            __w.Write("\r\n        <table id=\"scanningTargetsTable\" style=\"width:470px; table-layout: fixed\">\r\n            <tr>\r\n                <td style=\"width:175px;\">\r\n                    <span style=\"margin-bottom: 10px;\">Target Type:\r\n                        <img class=\"unlimitedassetswarning hide\" alt=\"\" src=\"");
            // PathPrefix is encoded and written in front of every image path here that is not
            // hard-coded as /images/ or ../../images/, so those icons all resolve against the same
            // base; a prefix of "/app/" gives "/app/images/Warning16.png".
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/Warning16.png\" width=\"16\" height=\"16\" align=\"right\"/>\r\n                    </span>\r\n                </td>\r\n                <td>\r\n                    <select name=\"ScanningTarget\" id=\"ScanningTarget\" style=\"width: 250px;\" class=\"selectp\">\r\n                        <option value=\"");
            // Each option's value is a fixed integer passed through HtmlEncode, which turns it
            // into its digits (8 becomes "8"). That value is what gets posted under the name
            // ScanningTarget, so the posted number, not the option's position, identifies the
            // choice. The data-content attribute holds a small image-and-span fragment quoted with
            // single quotes inside the double-quoted attribute, and each image carries a data-cy
            // attribute naming its option.
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(8));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/ou.gif' data-cy='select-scanning-target-adcomputerpath'>&nbsp;<span>Active Directory Computer Path</span>\">Active Directory Computer Path</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(1));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/domain.gif' data-cy='select-scanning-target-addomain'>&nbsp;<span>Active Directory Domain</span>\">Active Directory Domain</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(11));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/event.png' data-cy='select-scanning-target-adpatheventlog'>&nbsp;<span>Active Directory Path (Eventlog only)</span>\">Active Directory Path (Eventlog only)</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(9));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/user.png' data-cy='select-scanning-target-aduserorgrouppath'>&nbsp;<span>Active Directory User/Group Path</span>\">Active Directory User/Group Path</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(17));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/AirWatch16.png' data-cy='select-scanning-target-airwatch'>&nbsp;<span>AirWatch</span>\">AirWatch</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(4));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/tag_green.png' data-cy='select-scanning-target-assetgroup'>&nbsp;<span>Asset Group</span>\">Asset Group</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(5));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/mapping.png' data-cy='select-scanning-target-assettype'>&nbsp;<span>Asset Type</span>\">Asset Type</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(12));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/aws16.png' data-cy='select-scanning-target-awsregion'>&nbsp;<span>AWS Region</span>\">AWS Region</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(14));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/azure16.png' data-cy='select-scanning-target-azure'>&nbsp;<span>Azure</span>\">Azure</option>\r\n                        ");
            // The option with value 21 is written only while this toggle is on, and the toggle is
            // read at render time; with it off, the list is one entry shorter and no option
            // carries 21. The options are in alphabetical order of their labels, and this one sits
            // in that order between its neighbours, so a new option belongs at its label's place
            // rather than at the end of the list.
            if (FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled)
            {
                __w.Write("\r\n                        <option value=\"");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(21));
                __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
                __w.Write("images/azureAd16.png' data-cy='select-scanning-target-azuread'>&nbsp;<span>Azure Active Directory</span>\">Azure Active Directory</option>\r\n                        ");
            }
            __w.Write("\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(16));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/ChromeOs16.png' data-cy='select-scanning-target-chromeos'>&nbsp;<span>Chrome OS</span>\">Chrome OS</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(20));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/intune16.png' data-cy='select-scanning-target-intunev2'>&nbsp;<span>Intune</span>\">Intune</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(3));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/network.gif' data-cy='select-scanning-target-iprange'>&nbsp;<span>IP Range</span>\">IP Range</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(19));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            // This label comes from a string literal written through HtmlEncode twice: once inside
            // data-content and once as the visible option text. Both copies must change together,
            // and the literal holds no character that encoding would alter.
            __w.Write("images/office365_16.png' data-cy='select-scanning-target-office365v2'>&nbsp;<span>");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode("Microsoft 365"));
            __w.Write("</span>\">");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode("Microsoft 365"));
            __w.Write("</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(6));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/report.png' data-cy='select-scanning-target-report'>&nbsp;<span>Report</span>\">Report</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(18));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/sccm16.png' data-cy='select-scanning-target-sccm'>&nbsp;<span>SCCM</span>\">SCCM</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(7));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/cok.png' data-cy='select-scanning-target-windowscomputer'>&nbsp;<span>Windows Computer</span>\">Windows Computer</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(10));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/event.png' data-cy='select-scanning-target-windowscomputereventlog'>&nbsp;<span>Windows Computer (Eventlog only)</span>\">Windows Computer (Eventlog only)</option>\r\n                        <option value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(2));
            __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            // Closes the select and writes the help image, whose rel attribute holds the balloon
            // text. The office365error row after it is part of the markup on every render, because
            // nothing in this method decides whether it is shown.
            __w.Write("images/workgroup.png' data-cy='select-scanning-target-workgroup'>&nbsp;<span>Workgroup (Deprecated)</span>\">Workgroup (Deprecated)</option>\r\n                    </select>\r\n                    &nbsp;<img align=\"absbottom\" class=\"ActiveScanning infoImageBalloon balloonoufilter\" style=\"cursor: help; margin-bottom: 6px;margin-top:5px;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"LRalvorix will contact your domain controllers every X number of minutes for a list of newly logged on computers and scan those computers if they haven't been scanned in the last X number of hours/days. <br/>Previously scanned computers that do not report to a domain controller again will also be rescanned every X number of hours/days.<br/><br/>This scanning type will not scan Active Directory users or groups.\">\r\n                </td>\r\n            </tr>\r\n            <tr><td> &nbsp;</td><td></td></tr>\r\n            \r\n                <!-- LAN-1897 -->\r\n                <tr class=\"office365error\">\r\n                    <td colspan=\"2\">\r\n                        <img src=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/Error32.png\" alt=\"error\"/>\r\n                        <span>");
            // This message is written raw, without HtmlEncode, because it is a fixed literal with
            // no markup characters; any value from data placed here would have to be encoded like
            // the rest.
            __w.Write("Office 365 scanning only works when your scanning server is installed on a 64-bit operating system.");
            __w.Write("</span>\r\n                    </td>\r\n                </tr>\r\n\r\n                <tr class=\"ActiveScanning\"><td> &nbsp;</td><td></td></tr>\r\n                <tr class=\"DomainAS\">\r\n                    <td><label>Domain DNS name: </label></td>\r\n                    <td>");
            // Slot 0 of the container is drawn in the DomainAS row labelled Domain DNS name. Slots
            // 0 to 3 fill the four rows DomainAS, AdsiPath, DomainNetbios and Workgroup, in that
            // order.
            parameterContainer.Controls[0].RenderControl(__w);
            __w.Write("</td>\r\n                </tr>\r\n                <tr class=\"AdsiPath\">\r\n                    <td><label >Adsi Path: </label></td>\r\n                    <td>");
            parameterContainer.Controls[1].RenderControl(__w);
            __w.Write("&nbsp;&nbsp;<img align=\"absmiddle\" class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"<<strong>Example:</strong> OU=my organisational unit,dc=domain,dc=local\"><br class=\"clear\" /></td>\r\n                </tr>\r\n                <tr class=\"DomainNetbios\">\r\n                    <td><label>Domain (Netbios): </label></td>\r\n                    <td>");
            parameterContainer.Controls[2].RenderControl(__w);
            __w.Write("</td>\r\n                </tr>\r\n                <tr class=\"Workgroup\">\r\n                    <td><label >Workgroup: </label></td>\r\n                    <td>");
            parameterContainer.Controls[3].RenderControl(__w);
            __w.Write("</td>\r\n                </tr>\r\n               <tr class=\"assetGroup\">\r\n                    <td><label>Asset Group: &nbsp;&nbsp;<img align=\"absmiddle\" class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"PPlease keep in mind that only assets that <br/>are already in the group will be scanned \"></label></td>\r\n                    <td>\r\n                        <select id=\"assetGroupSelect\" name=\"assetGroupSelect\" style=\"width: 250px;\" class=\"selectp\">\r\n                            ");

            // Writes one option per row of assetGroups, in the table's own order, since no sorting
            // happens here. An empty table yields a select with no options, and a browser then
            // submits nothing under assetGroupSelect.
            foreach (DataRow r in assetGroups.Rows)
            {
                __w.Write("\r\n                                   <option value=\"");
                // The option value is the AssetGroupID column and the text is the AssetGroup
                // column. DataRow's string indexer throws when a column name is missing, so these
                // names must match the table's columns exactly.
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["AssetGroupID"]));
                __w.Write("\">");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["AssetGroup"]));
                __w.Write("</option>\r\n                               ");
            }
            __w.Write("\r\n                        </select>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"assetType\">\r\n                    <td><label>Asset Type: &nbsp;&nbsp;<img align=\"absmiddle\" class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"PPlease keep in mind that assets will only be scanned if they have this type at the moment this scan is started\"></label></td>\r\n                    <td><select id=\"assetType\" name=\"assetType\" style=\"width: 250px;\" class=\"selectp\">\r\n                        ");

            // Asset types come from AssetTypes, spelled with a different casing from assetGroups.
            // Each row supplies the posted value (AssetType), an icon file name and a display name
            // (AssetTypename), and the display name is used twice: inside data-content and as
            // plain option text.
            foreach (DataRow r in AssetTypes.Rows)
            {
                __w.Write("\r\n                               <option value=\"");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["AssetType"]));
                __w.Write("\" data-content=\"<img width='16' height='16' align='absbottom' src='");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
                __w.Write("images/");
                // The Icon column is appended after PathPrefix and "images/", so it must be a bare
                // file name; with prefix "/" and Icon "x.png" the src becomes "/images/x.png".
                // Encoding keeps a double quote or angle bracket in the name from ending the
                // data-content attribute early.
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["Icon"]));
                __w.Write("'>&nbsp;<span>");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["AssetTypename"]));
                __w.Write("</span>\">");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["AssetTypename"]));
                __w.Write("</option>\r\n                        ");
            }
            __w.Write("\r\n                        </select>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"assetReport\">\r\n                    <td><label>Report: &nbsp;&nbsp;<img align=\"absmiddle\" class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"PPlease keep in mind that assets will only be <br/>scanned if they are already in this report\"></label></td>\r\n                    <td>\r\n                        <select id=\"report\" name=\"report\" style=\"width: 250px;\" class=\"selectp\">\r\n                            ");

            // The option value is the Reportquery column itself, so the value submitted under the
            // name report is that column's text, not a numeric id, and ReportName is the visible
            // label. HtmlEncode keeps quotes and angle brackets in the query inside the value
            // attribute, and the browser decodes them again when it submits.
            foreach (DataRow r in Reports.Rows)
            {
                __w.Write("\r\n                                   <option value=\"");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["Reportquery"]));
                __w.Write("\">");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(r["ReportName"]));
                __w.Write("</option>\r\n                            ");
            }
            __w.Write("\r\n                        </select>\r\n                    </td>\r\n                </tr>\r\n                 <tr class=\"awsinfo\">\r\n                     <td style=\"vertical-align:top;\">\r\n                         <label>Credential:</label>\r\n                     </td>\r\n                </tr> \r\n                <tr class=\"awsinfo awscredentials\">\r\n                    <td style=\"vertical-align:top;\">\r\n                        ");
            // Slot 4 sits before the text "Choose existing:" in the AWS credential block, and slot
            // 5 sits before "Create a new AWS credential". The new-credential inputs awscredname,
            // accesskey and secretkey are written with the disabled attribute, so a browser leaves
            // them out of a submit until something enables them.
            parameterContainer.Controls[4].RenderControl(__w);
            __w.Write("Choose existing: \r\n                    </td>\r\n                    <td>\r\n                        <select id=\"awsCredential\" name=\"awsCredential\" style=\"width: 250px;\" class=\"selectp\">\r\n                                ");
            // Writes one option per entry in AwsCredentials, with CredId as the value and CredName
            // as the text. This select is written even when the list is empty, unlike the
            // cloud-service credential select further down, which is skipped when its list has no
            // entries.
            foreach (Credential cred in AwsCredentials)
            {
                __w.Write("\r\n                                       <option value=\"");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(cred.CredId));
                __w.Write("\">");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(cred.CredName));
                __w.Write("</option>\r\n                                ");
            }
            __w.Write("\r\n                            </select>\r\r\n                    </td>                    \r\n                </tr> \r\n                <tr class=\"awsinfo awscredentials\">\r\n                    <td style=\"vertical-align:top;\" colspan=\"2\"> \r\n                        ");
            parameterContainer.Controls[5].RenderControl(__w);
            __w.Write("Create a new AWS credential\r\n                    </td>                    \r\n                </tr>\r\n                <tr class=\"awsinfo awscredentials\">                    \r\n                </tr>\r\n                <tr class=\"awsinfo\">\r\n                    <td> &nbsp;</td>\r\r\n                    <td></td>\r\r\n                </tr>                \r\n                <tr class=\"awsinfo\">\r\n                    <td>\r\n                        <label for=\"awscredname\" style=\"margin-left: 15px;\">Name:</label>\r\n                    </td>\r\n                    <td>\r\n                        <input type=\"text\" id=\"awscredname\" name=\"awscredname\" style=\"width: 250px;\" maxlength=\"100\" disabled class=\"nospecialsigns\"/>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"awsinfo\">\r\n                    <td>\r\n                        <label for=\"accesskey\" style=\"margin-left: 15px;\">Access Key:</label>                       \r\n                    </td>\r\n                    <td>\r\n                        <input type=\"text\" id=\"accesskey\" name=\"accesskey\" autocomplete=\"off\" style=\"width: 250px\" disabled class=\"usernamecheck\"/>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"awsinfo\">\r\n                    <td>\r\n                        <label for=\"secretkey\" style=\"margin-left: 15px;\">Secret Key:</label>                        \r\n                    </td>\r\n                    <td>\r\n                        <input type=\"password\" id=\"secretkey\" name=\"secretkey\" autocomplete=\"off\" style=\"width: 250px\" disabled/>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"awsinfo\"><td> &nbsp;</td><td></td></tr>\r\n                <tr class=\"awsregions\">\r\n                    <td valign=\"top\">AWS Region:</td>\r\n                    <td valign=\"top\">\r\n                        <table>\r\n                            ");
            // When AwsRegions is empty, a single message row is written and the loop below adds
            // nothing. When it has entries, the message is skipped and one row follows per region,
            // so exactly one of the two outputs appears.
            if (AwsRegions.Count == 0)
            {
                __w.Write("\r\n                                <tr><td>All AWS regions have been added.</td></tr>\r\n                            ");
            }
            foreach (AwsRegion region in AwsRegions)
            {
                // Each region's RegionId is used three times: as the checkbox value, inside the
                // checkbox id awsregionchk{RegionId}, and in the label's for attribute. Clicking
                // the region's icon or name therefore toggles its checkbox, and a RegionId of 7
                // gives the id awsregionchk7. The checkboxes have no name attribute, so a browser
                // does not submit them; the hidden field awsregions written after the loop is the
                // only named field in this block, and it starts empty.
                __w.Write("\r\n                            <tr>\r\n                                <td>\r\n                                    <input type=\"checkbox\" value=\"");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(region.RegionId));
                __w.Write("\" class=\"awsregionchk\" id=\"awsregionchk");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(region.RegionId));
                __w.Write("\"/>\r\n                                </td>\r\n                                <td>\r\n                                    <label for=\"awsregionchk");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(region.RegionId));
                __w.Write("\">\r\n                                        <img width=\"16\" height=16 align=absbottom src=\"");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
                __w.Write("images/");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(region.Icon));
                __w.Write("\">&nbsp;\r\n                                        ");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(region.Name));
                __w.Write("\r\n                                    </label>\r\n                                </td>\r\n                            </tr>\r\n                        ");
            }
            // Closes the region table, then writes the credential rows shared by the classes
            // office365info, intuneinfo, chromeosinfo, airwatchinfo and sccminfo. The name and
            // username rows carry all five classes, but the password and show-password rows leave
            // out chromeosinfo, whose rows get a JSON key text area further down instead. The
            // Target row then has three alternative label cells (Target, Target name, Subscription
            // ID), each with its own class, ahead of one shared input cell.
            __w.Write("\r\n                    </table>\r\n                    <input type=\"hidden\" value=\"\" id=\"awsregions\" name=\"awsregions\"/>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"office365info intuneinfo chromeosinfo airwatchinfo sccminfo\">\r\n                <td><label>Credential:</label></td>\r\n            </tr>\r\n            <tr class=\"office365info intuneinfo chromeosinfo airwatchinfo sccminfo\">\r\n                <td>\r\n                    <label for=\"credname\" style=\"margin-left: 15px;\">Name:</label>\r\n                </td>\r\n                <td>\r\n                    <input type=\"text\" id=\"credname\" name=\"credname\" style=\"width: 250px;\" class=\"required\" maxlength=\"100\"/>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"office365info intuneinfo chromeosinfo airwatchinfo sccminfo\">\r\n                <td>\r\n                    <label for=\"username\" style=\"margin-left: 15px;\">Username:</label>\r\n                </td>\r\n                <td>\r\n                    <input type=\"text\" id=\"username\" name=\"username\" style=\"width: 250px;\" class=\"required\"/>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"office365info intuneinfo airwatchinfo sccminfo\">\r\n                <td>\r\n                    <label for=\"password\" style=\"margin-left: 15px;\">Password:</label>\r\n                </td>\r\n                <td>\r\n                    <input type=\"password\" id=\"password\" name=\"password\" style=\"width: 250px;\" class=\"required\" autocomplete=\"off\"/>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"office365info intuneinfo airwatchinfo sccminfo\">\r\n                <td></td>\r\n                <td>\r\n                    <input type=\"checkbox\" class=\"togglepassword\" id=\"togglepassword\"/>\r\n                    <label for=\"togglepassword\">Show password</label>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"Target azureSubscription office365v2info intunev2info azureadinfo\">\r\n                <td class=\"Target\"><label>Target: </label></td>\r\n                <td class=\"office365v2info intunev2info azureadinfo\" ><label>Target name: </label></td>\r\n                <td class=\"azureSubscription\"><label>Subscription ID: </label></td>\r\n                <td>");
            // Slot 6 is the single input behind all three Target labels, so the value comes from
            // this same control whichever label applies.
            parameterContainer.Controls[6].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\r\n                <td>&nbsp;</td>\r\n                <td></td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\r\n                <td>\r\n                    <label>Credential: </label>\r\n                </td>\r\n            </tr>\r\n                \r\n            ");
            // The existing-credential row, made up of slot 7 and the credential select, is written
            // only when MicrosoftCloudServiceCredentials has entries. With none, neither slot 7
            // nor the select appears, and nothing is posted under
            // microsoftcloudservicecredentialselect.
            if (MicrosoftCloudServiceCredentials.Count > 0)
            {
                __w.Write("\r\n                <tr class=\"office365v2info intunev2info azureadinfo\">\n                    <td style=\"vertical-align:top;\">\r\n                        ");
                parameterContainer.Controls[7].RenderControl(__w);
                __w.Write("\n                        Choose existing: \r\n                    </td>\r\n                    <td>\r\n                        <select id=\"microsoftcloudservicecredentialselect\" class=\"selectp\" data-cy=\"select-existing-mcs-credential\" name=\"microsoftcloudservicecredentialselect\" style=\"width: 250px;\">\r\n                            ");
                foreach (Credential cred in MicrosoftCloudServiceCredentials)
                {
                    __w.Write("\n                                    <option value=\"");
                    __w.Write(global::System.Web.HttpUtility.HtmlEncode(cred.CredId));
                    __w.Write("\" data-content=\"<span data-cy='select-credential-");
                    // Each option's value is CredId, and CredName is written twice: once into a
                    // data-cy attribute inside data-content and once as the span text. The option
                    // element is self-closed, so it has no text of its own, and its only label is
                    // the span fragment in data-content.
                    __w.Write(global::System.Web.HttpUtility.HtmlEncode(cred.CredName));
                    __w.Write("'>");
                    __w.Write(global::System.Web.HttpUtility.HtmlEncode(cred.CredName));
                    __w.Write(" </span>\"/>\n                                ");
                }
                __w.Write("\r\n                        </select>\r\n                    </td>\r\n                </tr>\r\n            ");
            }
            __w.Write(" \r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\n                <td style=\"vertical-align:top;\" colspan=\"2\">\n                    ");
            // Repeats the count test above for the next row. With credentials present, slot 8 is
            // drawn before the "Create a new..." text; without any, that text becomes a plain
            // label with a 25px left margin and slot 8 is never rendered. Later slots keep their
            // fixed indexes, 9 and up, in both cases.
            if (MicrosoftCloudServiceCredentials.Count > 0)
            {
                parameterContainer.Controls[8].RenderControl(__w);
                __w.Write("\n                        Create a new Microsoft Cloud Service credential\n                    ");
            }
            else
            {
                __w.Write("\n                    <label style=\"margin-left: 25px\">\n                        Create a new Microsoft Cloud Service credential\r\n                    </label>\n                    ");
            }
            __w.Write("\r\n                </td>  \r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\r\n                <td>\r\n                    <label style=\"margin-left: 25px\">\r\n                        Credential name:\r\n                    </label>\r\n                </td>\r\n                <td>");
            // Slots 9, 10 and 11 take the credential name, the application (client) ID and the
            // directory (tenant) ID for a new cloud-service credential, in that order.
            parameterContainer.Controls[9].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\r\n                <td>\r\n                    <label style=\"margin-left: 25px\">\r\n                        Application (client) ID:\r\n                    </label>\r\n                </td>\r\n                <td>");
            parameterContainer.Controls[10].RenderControl(__w);
            __w.Write("</td>\r\n                <td></td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\r\n                <td>\r\n                    <label style=\"margin-left: 25px\">\r\n                        Directory (tenant) ID:\r\n                    </label>\r\n                </td>\r\n                <td>");
            parameterContainer.Controls[11].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\">\r\n                <td>\r\n                    <label style=\"margin-left: 25px\">Authentication type: </label>\r\n                </td>\r\n                <td>\r\n                    <select id=\"microsoftcloudserviceauthenticationselect\" data-cy=\"dropdown-authentication-type\" class=\"selectp\" name=\"microsoftcloudserviceauthenticationselect\" style=\"width: 250px;\" >\r\n                        ");
            // Enum.GetValues returns the AuthenticationType members sorted by their underlying
            // values, so the options appear in numeric order. The member with the lowest value
            // comes first, and a browser selects it by default when no option is marked selected.
            // Any member added to the enum shows up here with no change to this method.
            var authenticationTypes = ((AuthenticationType[])Enum.GetValues(typeof(AuthenticationType))).ToList();
            foreach (var authenticationType in authenticationTypes)
            {
                __w.Write("                                \r\n                            <option value=\"");
                // The posted value is the member cast to int, so a member whose underlying value
                // is 1 posts "1". The label comes from GetDescription and the data-cy text from
                // ScanningServerActions.GetDataCyValue, and both are called once per member.
                __w.Write(global::System.Web.HttpUtility.HtmlEncode((int)authenticationType));
                __w.Write("\" data-content=\"<span data-cy='");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.CF.ScanningServerActions.GetDataCyValue(authenticationType)));
                __w.Write("'>");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(authenticationType.GetDescription()));
                __w.Write("</span>\">");
                __w.Write(global::System.Web.HttpUtility.HtmlEncode(authenticationType.GetDescription()));
                __w.Write("</option>\r\n                            ");
            }
            // Writes the client-secret and certificate-thumbprint rows and the per-type fields
            // after them. The secret row starts visible while the thumbprint row carries
            // display-none. Both inputs are password-type with autocomplete off, and they share
            // the class microsoftCloudServiceCredRequiredField with the applicationId input in the
            // intuneinfo row. The chromeosinfo row adds the jsonKey text area, and the
            // airwatchinfo rows add apiurl and apikey.
            __w.Write("\r\n                    </select>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo\" id=\"microsoftcloudserviceclientsecretrow\">\r\n                <td style=\"position: absolute\">\r\n                    <label for=\"microsoftcloudserviceclientsecret\" style=\"margin-left: 25px;\">Client secret:\r\n                    </label>\r\n                </td>\r\n                <td>\r\n                    <input type=\"password\" id=\"microsoftcloudserviceclientsecret\" data-cy=\"input-cred-password\" name=\"microsoftcloudserviceclientsecret\" class=\"microsoftCloudServiceCredRequiredField\" style=\"width: 250px; float: none\" autocomplete=\"off\"/>\r\n                    <div style=\"float: inherit\">\r\n                        <input type=\"checkbox\" class=\"showsecret\" id=\"showsecret\"/>\r\n                        <label for=\"showsecret\" style=\"display: block\">Show secret</label>\r\n                    </div>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"office365v2info intunev2info azureadinfo display-none\" id=\"microsoftcloudservicecertificatethumbprintrow\">\r\n                <td style=\"position: absolute\">\r\n                    <label for=\"microsoftcloudservicecertificatethumbprint\" style=\"margin-left: 22px;\">Certificate thumbprint:</label>\r\n                </td>\r\n                <td>\r\n                    <input type=\"password\" id=\"microsoftcloudservicecertificatethumbprint\" data-cy=\"input-cred-certificate-thumbprint\" name=\"microsoftcloudservicecertificatethumbprint\" class=\"microsoftCloudServiceCredRequiredField\" style=\"width: 250px; float: none\" autocomplete=\"off\"/>\r\n                    <div style=\"float: inherit\">\r\n                        <input type=\"checkbox\" class=\"showcertificatethumbprint\" id=\"showcertificatethumbprint\"/>\r\n                        <label for=\"showcertificatethumbprint\" style=\"display: block\">Show thumbprint</label>\r\n                    </div>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"intuneinfo\">\r\n                <td>\r\n                    <label for=\"applicationId\">Application ID:</label>\r\n                </td>\r\n                <td>\r\n                    <input type=\"text\" id=\"applicationId\" name=\"applicationId\" style=\"width: 250px;\" class=\"microsoftCloudServiceCredRequiredField\"/>\r\n                </td>\r\n            </tr>\r\n            <tr class=\"chromeosinfo\">\r\n                <td style=\"vertical-align: top\">\r\n                     <label for=\"jsonkey\" style=\"margin-left: 15px;\">JSON Key:</label>\r\n                </td>\r\n                <td>\r\n                    <textarea name=\"jsonKey\" id=\"jsonKey\" class=\"required json\" rows=\"13\" style=\"width: 250px\"> </textarea>\r\n                    <img class=\"jsonKeyInfoIcon\" width=\"16\" height=\"16\" title=\"\" src=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
            __w.Write("images/unknown16.png\" style=\"cursor: help; vertical-align: top;\" alt=\"\">\r\n                </td>\r\n            </tr>\r\n            <tr class=\"airwatchinfo\">\r\n                <td><label for=\"apiurlvalue\" style=\"margin-left: 15px;\">Server URL:</label></td>\r\n                <td><input type=\"text\" name=\"apiurl\" id=\"apiurl\" class=\"url required\" autocomplete=\"off\" placeholder=\"https://\" style=\"width: 250px;\"/></td>\r\n            </tr>\r\n            <tr class=\"airwatchinfo\">\r\n                <td style=\"vertical-align: top;\"><label for=\"apiurlvalue\" style=\"margin-left: 15px;\">API Key:</label></td>\r\n                <td><textarea name=\"apikey\" id=\"apikey\" class=\"required\" rows=\"13\" style=\"width: 250px\"> </textarea></td>\r\n            </tr>\r\n            <tr class=\"sccm sccminfo\">\r\n                <td><label style=\"margin-left: 15px;\" >SCCM Server: </label></td>\r\n                <td>");
            // Slot 12 is the server field in the sccm and sccminfo row, and its help text sits in
            // the rel attribute of the balloon image written right after it.
            parameterContainer.Controls[12].RenderControl(__w);
            __w.Write("&nbsp;&nbsp;<img align=\"absmiddle\" class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"<FQDN, Computer Name or IP address\"><br class=\"clear\" /></td>\r\n            </tr>\r\n            <tr style=\"position:relative;\"><td>&nbsp;</td><td><div style=\"position: absolute; left:23px;margin-bottom:10px; margin-top: -15px;\" id=\"scanTime\"></div></td></tr>\r\n            <tr class=\"IPAddress\">\r\n                <td><label>IP Start: </label></td>\r\n                <td>");
            // Slots 13, 14 and 15 are IP start, IP end and ping time-out, the last followed by a
            // "seconds" label. Slots 16 to 20 then fill five more IPAddress rows whose label cells
            // hold only a non-breaking space.
            parameterContainer.Controls[13].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>    \r\n            <tr class=\"IPAddress\">\r\n                <td><label>IP End: </label></td>\r\n                <td>");
            parameterContainer.Controls[14].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"IPAddress\">\r\n                <td><label>Ping Time-out: </label></td>\r\n                <td>");
            parameterContainer.Controls[15].RenderControl(__w);
            __w.Write("<label style=\"padding: 3px;\"> seconds</label></td>\r\n            </tr>\r\n            <tr class=\"IPAddress\"><td>&nbsp;</td><td>&nbsp;</td></tr>\r\n            <tr class=\"IPAddress\">\r\n                <td>&nbsp;</td>\r\n                <td>");
            parameterContainer.Controls[16].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"IPAddress\">\r\n                <td width=\"90\">&nbsp;</td>\r\n                <td>");
            parameterContainer.Controls[17].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"IPAddress\">\r\n                <td width=\"90\">&nbsp;</td>\r\n                <td>");
            parameterContainer.Controls[18].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"IPAddress\">\r\n                <td width=\"90\">&nbsp;</td>\r\n                <td>");
            parameterContainer.Controls[19].RenderControl(__w);
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"IPAddress\">\r\n                <td width=\"90\">&nbsp;</td>\r\n                <td>");
            parameterContainer.Controls[20].RenderControl(__w);
            // Writes the description text area and the DomainAS interval inputs. Their limits
            // exist only as min, max and value attributes on spinner inputs: the check interval
            // runs from 15 to 240 minutes and starts at 15, the minimum rescan starts at 20 hours
            // and 0 days, and the maximum rescan starts at 0 hours and 2 days, with no max on
            // either day input. Nothing in this method checks these bounds.
            __w.Write("</td>\r\n            </tr>\r\n            <tr class=\"Description\">\r\n                <td style=\"vertical-align: top\">Target description:</td>\r\n                <td><textarea id=\"description\" name=\"Description\" style=\"width: 250px;height: 100px;\" class=\"nospecialsigns\" maxlength=\"1000\"></textarea></td>\r\n            </tr>\r\n\r\n            <tr><td>&nbsp;</td><td>&nbsp;</td></tr>\r\n                <tr class=\"DomainAS\">\r\n                    <td colspan=\"2\">\r\n                        <table>\r\n                            <tr>\r\n                                <td style=\"vertical-align: top\"><label style=\"width: 225px;\">Check Interval:</label></td>\r\n                                <td>\r\n                                    <input id=\"intervalRescanSpn\" name=\"intervalRescanSpn\" class=\"spinner\" min=\"15\" max=\"240\" value=\"15\" style=\"height: 15px;\" /><label style=\"margin-top: 3px;\">&nbsp;Min(s)</label><strong id=\"domainAsIntervalError\" style=\"color: red; margin-left: 10px\"></strong>\r\n                                </td>\r\n                            </tr>\r\n                        </table>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"DomainAS\">\r\n                    <td colspan=\"2\">\r\n                        <table>\r\n                            <tr>\r\n                                <td>\r\n                                    <label style=\"width: 225px;\"><strong>Min.</strong> Time Between Scan (per Asset)</label>\r\n                                </td>\r\n                                <td>\r\n                                    <input id=\"minHourRescanSpn\" name=\"minHourRescanSpn\" class=\"spinner\" min=\"0\" max=\"24\" value=\"20\" style=\"height: 15px;\" /><label style=\"margin-right: 10px; margin-top: 3px;\">&nbsp;Hour(s)</label><input id=\"minDayRescanSpn\" name=\"minDayRescanSpn\" class=\"spinner\" min=\"0\" value=\"0\" style=\"height: 15px;\" /><label style=\"margin-top: 3px;\">&nbsp;Day(s)</label><strong id=\"minRescanError\" style=\"color: red; margin-left: 10px\"></strong>\r\n                                </td>\r\n                            </tr>\r\n                        </table>\r\n                    </td>\r\n                </tr>\r\n                <tr class=\"DomainAS\">\r\n                    <td colspan=\"2\">\r\n                        <table>\r\n                            <tr>\r\n                                <td>\r\n                                    <label style=\"width: 225px;\"><strong>Max.</strong> Time Between Scan (per Asset)</label>\r\n                                </td>\r\n                                <td>\r\n                                    <input id=\"maxHourRescanSpn\" name=\"maxHourRescanSpn\" class=\"spinner\" min=\"0\" max=\"24\" value=\"0\" style=\"height: 15px;\" /><label style=\"margin-right: 10px; margin-top: 3px;\">&nbsp;Hour(s)</label><input id=\"maxDayRescanSpn\" name=\"maxDayRescanSpn\" class=\"spinner\" min=\"0\" value=\"2\" style=\"height: 15px;\" /><label style=\"margin-top: 3px;\">&nbsp;Day(s)</label><strong id=\"maxRescanError\" style=\"color: red; margin-left: 10px\"></strong>\r\n                                </td>\r\n                            </tr>\r\n                        </table>\r\n                    </td>\r\n                </tr>\r\n                <tr><td>&nbsp;</td><td>&nbsp;</td></tr>\r\n\r\n                <tr class=\"IPAddress\"><td>&nbsp;</td><td>&nbsp;</td></tr>\r\n                <tr class=\"IPAddress\">\r\n                    <td><label style=\"width:90px;\">SSH port: </label></td>\r\n                    <td>");
            // Slots 21 and 22 are the SSH and SIP port fields in the last IPAddress rows. The
            // markup after slot 22 adds the OU, site and resource-group filter buttons, followed
            // by three dummy rows, marked by their axis attributes, whose inputs are named
            // resourcegroups, ous and sites.
            parameterContainer.Controls[21].RenderControl(__w);
            __w.Write("</td>\r\n                </tr>\r\n                <tr class=\"IPAddress\">\r\n                    <td><label style=\"width:90px;\">SIP port: </label></td>\r\n                    <td>");
            parameterContainer.Controls[22].RenderControl(__w);
            __w.Write("</td>\r\n                </tr>\r\n                <tr class=\"addbuttons\"><td><a title=\"OU filter\" class=\"btn AddForm AddOUFilter\"><img src=\"../../images/plus.png\" width=\"10\" height=\"10\" style=\"padding-top:2px\">&nbsp;Add OU Filter</a>&nbsp;<img align=\"absbottom\" class=\"infoImageBalloon balloonoufilter\"  style=\"cursor: help; margin-bottom: 5px;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"IIf you add OU filters, Ralvorix will only scan the specified OUs and any sub-OUs contained within. <br/> Format example: OU=windows,OU=vista,DC=ralvorix,DC=local\"></td></tr>\r\n                <tr><td><a title=\"Site filter\" class=\"btn AddForm AddSiteFilter\"><img src=\"../../images/plus.png\" width=\"10\" height=\"10\" style=\"padding-top:2px\">&nbsp;Add Site Filter</a></td></tr>\r\n            \r\n                <tr class=\"azureResourceGroup\">\r\n                    <td style=\"white-space: nowrap\">\r\n                        <a title=\"Resource group filter\" class=\"btn AddForm AddResourceGroupFilter\">\r\n                            <img src=\"../../images/plus.png\" width=\"10\" height=\"10\" style=\"padding-top:2px\">&nbsp;Add Resource Group Filter\r\n                        </a>&nbsp;<img align=\"absbottom\" class=\"infoImageBalloon balloonsubscriptionfilter\"  style=\"cursor: help; margin-bottom: 5px;\" src=\"/images/unknown16.png\" width=\"12\" height=\"12\" rel=\"IIf you add resource group name filters, Ralvorix will only scan the specified resource groups and its resources.\">\r\n                    </td>\r\n                </tr>\r\n            \r\n                <tr class=\"azureResourceGroup\"><td><div style=\"margin-bottom: 5px\"></div></td></tr>\r\n                <tr class=\"dummy\" axis=\"resourcegroupvalues\"><td><input type=\"text\" name=\"resourcegroups\"/></td></tr>\r\n                <tr class=\"dummy\" axis=\"ouvalues\"><td><input type=\"text\" name=\"ous\" /></td></tr>\r\n                <tr class=\"dummy\" axis=\"sitevalues\"><td><input type=\"text\" name=\"sites\" /></td></tr>\r\n            </table>\r\n\r\n            <table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" class=\"Schedule\">\r\n            <tr><td>Target schedule:</td></tr>\r\n                <tr><td>&nbsp;</td></tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\" width=\"100\">");
            // The schedule table pairs slots 23 to 29 with the time inputs txtMon through txtSun
            // in weekday order, Monday first, and every time box starts with the same default
            // time.
            parameterContainer.Controls[23].RenderControl(__w);
            __w.Write("</td>\r\n                    <td> <input type=\"text\" id=\"txtMon\" name=\"txtMon\" class=\"time\" value=\"");
            // DefaultScanDateTime is formatted as "HH:mm", meaning 24-hour hours and minutes with
            // two digits each, so 7:05 in the evening becomes "19:05". In a .NET custom format
            // string the colon stands for the current culture's time separator, so the text
            // follows that culture. The same call repeats for each of the seven days.
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/>\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\">");
            parameterContainer.Controls[24].RenderControl(__w);
            __w.Write("</td>\r\n                    <td> <input type=\"text\" id=\"txtTue\" name=\"txtTue\" class=\"time\" value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/>\r\n                    </td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\">");
            parameterContainer.Controls[25].RenderControl(__w);
            __w.Write("</td>\r\n                    <td><input type=\"text\" id=\"txtWed\" name=\"txtWed\" class=\"time\" value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/></td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\">");
            parameterContainer.Controls[26].RenderControl(__w);
            __w.Write("</td>\r\n                    <td><input type=\"text\" id=\"txtThu\" name=\"txtThu\" class=\"time\" value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/></td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\">");
            parameterContainer.Controls[27].RenderControl(__w);
            __w.Write("</td>\r\n                    <td><input type=\"text\" id=\"txtFri\" name=\"txtFri\" class=\"time\" value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/></td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\">");
            parameterContainer.Controls[28].RenderControl(__w);
            __w.Write("</td>\r\n                    <td><input type=\"text\" id=\"txtSat\" name=\"txtSat\" class=\"time\" value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/></td>\r\n                </tr>\r\n                <tr>\r\n                    <td class=\"scheduleDay\">");
            parameterContainer.Controls[29].RenderControl(__w);
            __w.Write("</td>\r\n                    <td><input type=\"text\" id=\"txtSun\" name=\"txtSun\" class=\"time\" value=\"");
            __w.Write(global::System.Web.HttpUtility.HtmlEncode(DefaultScanDateTime.ToString("HH:mm")));
            __w.Write("\" style=\"width: 60px;\"/></td>\r\n                </tr>\r\n            </table>\r\n\r\n            <table style=\" margin-top: 5px;\" class=\"Recurring\">\r\n                <tr>\r\n                    <td style=\"width: 300px;\">\r\n                        <input type=\"checkbox\" id=\"chRecurring\" name=\"chRecurring\"/>\r\n                        <label for=\"chRecurring\">Recurring every </label>\r\n                        ");
            // Slot 30 is the recurrence amount beside the chRecurring checkbox. The unit select
            // that follows posts either Minutes or Hour, each value being the same as its label.
            parameterContainer.Controls[30].RenderControl(__w);
            __w.Write("\r\n                        <select style=\"float: left; width: 77px; margin-left: 10px;\" id=\"minhourip\" name=\"minhourip\">\r\n                            <option value=\"");
            __w.Write("Minutes");
            __w.Write("\">Minutes</option>\r\n                            <option value=\"");
            __w.Write("Hour");
            __w.Write("\">Hour</option>\r\n                        </select>\r\n                    </td>\r\n                </tr>\r\n            </table>\r\n\r\n            <table style=\"margin-left: -6px; margin-top: 5px;\" class=\"checkboxedend\">\r\n            \r\n                <tr class=\"assetCollection\">\r\n                    <td>");
            // Slot 31 is drawn in the assetCollection row and slot 32 in the enabled row; these
            // are the last container slots used. The row after them shares the Workgroup class
            // with the Workgroup input row near the top and holds the deprecation notice with its
            // Read more link.
            parameterContainer.Controls[31].RenderControl(__w);
            __w.Write("</td>\r\n                    <td>&nbsp;</td>\r\n                </tr>\r\n                <tr class=\"enabled\">\r\n                    <td>");
            parameterContainer.Controls[32].RenderControl(__w);
            __w.Write("</td>\r\n                    <td>&nbsp;</td>\r\n                </tr>\n                <tr class=\"Workgroup\">\n                <td><p style=\"margin-left: 3px; margin-top: 10px; color: red;\">This scanning target has been deprecated. <a href=\"https://www.vendor.example/knowledgebase/scanning-with-workgroup-scanning/\" target=\"_blank\">Read more</a></p></td>\n                <td>&nbsp;</td>\r\n            </tr>\r\n            </table>\r\n\r\n            <table class=\"unlimitedassetswarning hide\" style=\"width: 100%; margin-bottom: 5px;\">\r\n                <tr>\r\n                    <td>\r\n                        ");
            // Server.Execute runs the page at PathPrefix plus "FeatureError.aspx?feature=13" and
            // writes that page's output into the current response. The output lands inside a table
            // classed unlimitedassetswarning and hide, matching the warning icon beside Target
            // Type. string.Concat turns the integer 13 into its digits, so with a prefix of "/"
            // the path is "/FeatureError.aspx?feature=13".
            base.Server.Execute(string.Concat(LS.General.PathPrefix(), "FeatureError.aspx?feature=", 13));
            __w.Write("\r\n                    </td>\r\n                </tr>\r\n            </table>\r\n    ");
        }
    }
}
