namespace LS.Models.FirstRunPages
{
    // The pages of the first-run wizard. Each is marked in the wizard's markup and script by its
    // ItemNumber (data-menuitem), which must differ from every other page's; the script takes
    // item 1 for the first page of the classic flow, Welcome. The classic flow's pages come first,
    // in their order, then the cloud flow's; ManagementType, where the cloud flow starts (FirstRunNavigation), last.
    public static class Welcome { public const int ItemNumber = 1; }
    public static class Unlock { public const int ItemNumber = 2; }
    public static class ConfigureLogin { public const int ItemNumber = 3; }
    public static class ConfigureScanning { public const int ItemNumber = 4; }
    public static class Scan { public const int ItemNumber = 5; }
    public static class CloudWelcome { public const int ItemNumber = 6; }
    public static class CloudPrerequisites { public const int ItemNumber = 7; }
    public static class CloudLogin { public const int ItemNumber = 8; }
    public static class GoToCloud { public const int ItemNumber = 9; }
    public static class ManagementType { public const int ItemNumber = 10; }
}
