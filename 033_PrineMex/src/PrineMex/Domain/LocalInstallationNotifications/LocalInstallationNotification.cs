using System;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Enums.LocalInstallationNotification;

namespace PrineMex.Domain.LocalInstallationNotifications
{
    /// <summary>
    /// A notification that the web console's top bar shows to the users holding its permission
    /// (tsysLocalInstallationNotifications).
    /// </summary>
    public class LocalInstallationNotification
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public string KbUrl { get; set; }
        public Criticality Criticality { get; set; }
        public Category Category { get; set; }
        public bool IsDismissable { get; set; }
        public int PermissionId { get; set; }
        public DateTime? EventDate { get; set; }
    }

    /// <summary>
    /// A message shown once at sign-in from its time on (tsysLoginPopups).
    /// </summary>
    public class LoginPopup
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public SystemPermission PermissionId { get; set; }
        public LoginPopupType Type { get; set; }
        public DateTime WhenToShowUtc { get; set; }
        public DateTime LastChangedUtc { get; set; }
    }

    public enum LoginPopupType
    {
        Custom
    }
}

// As the numbers that the web console's LS.Enums.Notification shows.
namespace PrineMex.Domain.Enums.LocalInstallationNotification
{
    public enum Criticality
    {
        High, Medium, Low
    }

    public enum Category
    {
        General, Configuration, CloudConnector = Configuration, Performance = 3
    }
}
