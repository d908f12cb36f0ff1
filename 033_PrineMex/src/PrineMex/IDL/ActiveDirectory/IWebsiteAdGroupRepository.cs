using System.Collections.Generic;
using PrineMex.Domain.ActiveDirectory;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IDL.ActiveDirectory;

public interface IWebsiteAdGroupRepository
{
    /// <summary>
    /// Updates the group of the same name, or adds it.
    /// </summary>
    void AddOrUpdateAndSave(List<WebsiteAdGroup> groups, IDbContext context);
}
