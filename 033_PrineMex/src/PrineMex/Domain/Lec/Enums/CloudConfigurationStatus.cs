namespace PrineMex.Domain.Lec.Enums;

public enum CloudConfigurationStatus
{
    /// <summary>
    /// Active is 0, the value of an unset field; UpdatingCredentials is 1.
    /// </summary>
    Active, UpdatingCredentials
}
