using LS.Authentication;
using System.Data.SqlClient;
using Ralvorix.FeatureToggles;

public partial class ReportInsert : System.Web.UI.Page
{
}
