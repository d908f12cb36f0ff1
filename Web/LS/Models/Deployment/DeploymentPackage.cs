namespace LS.Models.Deployment
{
    /// <summary>
    /// A deployment package (a row of tsysPackages).
    /// </summary>
    public class DeploymentPackage
    {
        public int PackageId { get; set; }

        public string PackageName { get; set; }

        public bool Enabled { get; set; }
    }
}
