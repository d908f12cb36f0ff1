/*
 * Builds the ordered, comma-separated list of wizard step numbers that the navigation page renders
 * and forwards. It chooses the steps from the classic, classicoption, license, admincredentials
 * and advancedscanning query values.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using LS.Models.FirstRunPages;

public partial class Firstrun_FirstRunNavigation : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        List<int> numbers = new List<int>();
        if (Request["classic"] == "1" || Request["classicoption"] == "1")
        {
            // classic=1 starts with Welcome, while classicoption alone starts with ManagementType.
            // For example, classic=1 with license=1 gives Welcome, ConfigureLogin,
            // ConfigureScanning, Scan.
            numbers.Add(Request["classic"] == "1" ? Welcome.ItemNumber : ManagementType.ItemNumber);
            if (Request["license"] != "1")
            {
                numbers.Add(Unlock.ItemNumber);
            }
            if (Request["admincredentials"] != "1")
            {
                numbers.Add(ConfigureLogin.ItemNumber);
            }
            numbers.Add(ConfigureScanning.ItemNumber);
            numbers.Add(Scan.ItemNumber);
        }
        else
        {
            numbers.Add(ManagementType.ItemNumber);
            numbers.Add(CloudPrerequisites.ItemNumber);
            numbers.Add(CloudLogin.ItemNumber);
            if (Request["advancedscanning"] == "1")
            {
                numbers.Add(ConfigureScanning.ItemNumber);
            }
        }
        Pages = string.Join(",", numbers);
    }
    /// <summary>
    /// Stays empty until Page_Load runs, and the render method reads it afterwards.
    /// </summary>
    public string Pages = string.Empty;
}
