using System.Collections.Generic;

namespace PrineMex.Domain.SQL_Server;

/// <summary>
/// A SQL Server instance of a scan file, with its cluster, databases and services.
/// </summary>
public class SqlServer
{
    public string Version { get; set; }

    /// <summary>
    /// The service pack level; empty for versions (2016 on) that report none.
    /// </summary>
    public int? SpLevel { get; set; }

    public SqlServerCluster Cluster { get; set; }
    public List<SqlServerDatabase> Databases { get; set; } = new List<SqlServerDatabase>();
    public List<SqlServerService> Services { get; set; } = new List<SqlServerService>();
}

public class SqlServerCluster
{
    public List<SqlServerClusterNode> ClusterNodes { get; set; } = new List<SqlServerClusterNode>();
}

public class SqlServerClusterNode
{
}

public class SqlServerDatabase
{
}

public class SqlServerService
{
}
