namespace PrineMex.Utilities.Encryption;

/// <summary>
/// Encodes the secrets the service stores (credential passwords, keys, share and proxy passwords)
/// and decodes them again.
/// </summary>
public interface IPasswordEncoder
{
    string EncodePassword(string password);

    string DecodePassword(string encoded);

    /// <summary>
    /// Decodes a secret stored with the key whose hash was recorded beside it; a null hash means it
    /// was stored with the static key. A secret of another key cannot be decoded and throws.
    /// </summary>
    string DecodePassword(string encoded, int? keyHash);
}

/// <summary>
/// The encoders of this service: the static key's, and the one for stored credentials with the
/// hash of its key (null while that is the static key).
/// </summary>
public interface ICredentialEncryptionManager
{
    IPasswordEncoder StaticKeyEncryption { get; }

    IPasswordEncoder CredentialEncryption { get; }

    int? CredentialEncryptionHash { get; }
}
