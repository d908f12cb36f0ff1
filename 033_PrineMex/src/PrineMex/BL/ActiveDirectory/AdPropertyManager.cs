using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using PrineMex.DL.Repositories.ActiveDirectory;
using PrineMex.Domain.ActiveDirectory;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.ActiveDirectory;

/// <summary>
/// The extra directory attributes stored per object: the attribute types the website lists
/// (tsysADObjectPropertyTypes) read from an entry, and the stored values.
/// </summary>
public class AdPropertyManager
{
    private readonly AdPropertyRepository repository;
    private readonly IDbContextFactory contextFactory;

    public AdPropertyManager(AdPropertyRepository repository, IDbContextFactory contextFactory)
    {
        this.repository = repository ?? throw new ArgumentNullException(nameof(repository));
        this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
    }

    /// <summary>
    /// A property per listed type that the entry holds, its values joined by ", ".
    /// </summary>
    public List<AdProperty> GetProperties(PropertyCollection properties)
    {
        using var context = contextFactory.Create();
        return repository.GetTypes(context).Where(t => properties.Contains(t.Value) && properties[t.Value].Count > 0)
            .Select(t => new AdProperty { TypeId = t.Key, Value = string.Join(", ", properties[t.Value].Cast<object>()) }).ToList();
    }

    public List<AdProperty> GetAllByAdObjectId(int adObjectId, IDbContext context) => repository.GetAllByAdObjectId(adObjectId, context);

    public void UpdateAndSave(AdProperty property, IDbContext context) => repository.UpdateAndSave(property, context);

    public void AddAndSave(List<AdProperty> properties, IDbContext context) => properties.ForEach(p => repository.AddAndSave(p, context));

    public void RemoveAndSave(List<AdProperty> properties, IDbContext context) => properties.ForEach(p => repository.RemoveAndSave(p, context));
}
