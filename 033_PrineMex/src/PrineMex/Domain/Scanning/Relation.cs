namespace PrineMex.Domain.Scanning;

/// <summary>
/// A relation a scan found between the asset and another one, saved to tblAssetRelations.
/// </summary>
public class Relation
{
    /// <summary>
    /// Outgoing: the other asset is the parent; ingoing: this asset is; bidirectional: either way.
    /// </summary>
    public enum RelationDirection
    {
        Bidirectional, Outgoing, Ingoing
    }

    public int RelatedAssetId { get; set; }
    public int Type { get; set; }
    public RelationDirection Direction { get; set; }
    public string Comment { get; set; }
}
