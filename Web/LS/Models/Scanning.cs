namespace LS.Models
{
    /// <summary>
    /// A stored credential (tsysCredentials) as a list offers it.
    /// </summary>
    public class Credential
    {
        public int CredId { get; set; }

        public string CredName { get; set; }
    }

    /// <summary>
    /// How a scanning server reaches a domain's directory (tsysLdapConfiguration): the domain
    /// controller and port, over LDAPS or not.
    /// </summary>
    public class LdapConfiguration
    {
        public int Id { get; set; }

        public string Servername { get; set; }

        public string Domain { get; set; }

        public string DomainController { get; set; }

        public int Port { get; set; } = 389;

        public bool UseLdaps { get; set; }
    }
}

namespace LS.Models.AWS
{
    /// <summary>
    /// An AWS region that can be scanned (tsysAwsRegions).
    /// </summary>
    public class AwsRegion
    {
        public string RegionId { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }
    }

    /// <summary>
    /// A container the AWS scan found (tblAWSContainer): a VPC, subnet, instance, volume ..., in its
    /// region and inside its parent container.
    /// </summary>
    public class AwsContainer
    {
        public int Id { get; set; }

        public int? ParentId { get; set; }

        public string RegionId { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }
    }
}
