/*
 * Reads paging, sort and selection values from the query or form, then loads the total package
 * count and one page of deployment packages into public fields that the page markup reads.
 */
using System;
using System.Collections.Generic;
using System.Web;
using LS;
using LS.Enums;
using LS.CF;

using LS.Models.Deployment;

public partial class deployment_CurrentPackages : System.Web.UI.Page
{
    public List<DeploymentPackage> Packages;
    public int PackagesCount, Selected, Page, TotalPackagesCount, MaxPackagesPerPage;

    protected void Page_Load(object sender, EventArgs e)
    {
        HttpContext ctx = HttpContext.Current;
        System.Web.UI.Page page = HttpContext.Current.Handler as System.Web.UI.Page;

        this.Selected = ctx.Request["sel"] == null ? -1 : Int32.Parse(ctx.Request["sel"]);
        // A missing or negative page becomes 0, and a non-numeric value makes Int32.Parse throw.
        this.Page = ctx.Request["page"] == null || Int32.Parse(ctx.Request["page"]) < 0 ? 0 : Int32.Parse(ctx.Request["page"]);

        int packagesSort = ctx.Request["packagesSort"] == null ? 2 : Int32.Parse(ctx.Request["packagesSort"]);
        string packagesOrder = ctx.Request["packagesOrder"] ?? "asc";

        int selectedPackageId = 0;
        // Missing or non-numeric input leaves 0.
        int.TryParse(ctx.Request["selectedpackageid"], out selectedPackageId);

        TotalPackagesCount = DeploymentActions.PackagesCount();
        // Page is passed by ref, so the loader can change it before the markup uses it.
        Packages = DeploymentActions.LoadPackages(ref this.Page, packagesSort, packagesOrder, TotalPackagesCount, selectedPackageId);
        PackagesCount = Packages.Count;
        MaxPackagesPerPage = 25;
        LS.User.Current().CheckRoleRedirect(Permission.ManageDeploymentPackages);
    }
}
