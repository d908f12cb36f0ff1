/*
 * Page code-behind that rebuilds its view model on every request from a new
 * CustomOidScanningActions instance.
 */
using System;
using LS;
using LS.CF;
using LS.Enums;
using LS.Controllers;
using LS.Models;
using LS.Models.Dtos;
using LS.Models.ViewModels;

public partial class configuration_CustomOidScanning_CustomOidScanningActions : NoViewStatePage
{
    public CustomOidScanningActionsViewModel ViewModel;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on first loads and postbacks alike; IsPostBack is passed so Load can tell them
        // apart.
        ViewModel = new CustomOidScanningActions().Load(IsPostBack);
    }
}
