/*
 * Page load only runs the shared cloud introduction loading routine.
 */
using System;
using LS;
using LS.WS;

public partial class MainMaster_CloudIntroduction : NoViewStatePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CloudIntroduction.Load();
    }
}
