namespace Ralvorix.FeatureToggles
{
    /// <summary>
    /// A feature switch by its name (Key), on when FeatureTogglesProvider finds it on.
    /// </summary>
    public class FeatureToggle
    {
        public static readonly FeatureToggle ImproveLinkToCloud = new FeatureToggle("ImproveLinkToCloud");

        public FeatureToggle(string key)
        {
            this.Key = key;
        }

        public string Key { get; }

        public bool IsEnabled => FeatureTogglesProvider.IsEnabled(this.Key);
    }
}
