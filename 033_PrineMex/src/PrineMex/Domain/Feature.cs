namespace PrineMex.Domain
{
    /// <summary>
    /// A Windows feature installed on an asset (tblFeature), its name in tblFeatureUni.
    /// </summary>
    public class Feature
    {
        public int Id { get; set; }

        public int AssetID { get; set; }

        public int FeatUniID { get; set; }

        public System.DateTime LastChanged { get; set; }
    }
}
