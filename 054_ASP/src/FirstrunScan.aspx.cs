/*
 * Checks website access first, then has FirstRunScan.Load fill the Inprogress, Placeinqueue and
 * Serverdown fields by reference.
 */
using System;
using LS;
using LS.WS;

public partial class firstrun_scanstatus : LS.NoViewStatePage
{
    public bool Inprogress;
    public int Placeinqueue;
    public bool Serverdown;

    protected void Page_Load(object sender, EventArgs e)
    {
        General.CheckWebsiteAccess();
        FirstRunScan.Load(sender, e, ref this.Inprogress, ref this.Placeinqueue, ref this.Serverdown);
    }
}
