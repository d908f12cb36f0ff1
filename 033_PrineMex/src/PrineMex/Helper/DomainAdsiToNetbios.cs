/*
 * Keeps a process-wide, case-insensitive map from domain ADSI paths to NetBIOS names.
 * SetDomainAdsiToNetbios replaces the whole map and GetDomainNetBios reads it under the same lock,
 * so a reader waits out a replacement and sees either the old or the new contents, not a partial
 * one.
 */
namespace PrineMex.Helper;

using System;
using System.Collections.Generic;
using System.Diagnostics;

using PrineMex.Utilities.ELinq;

public static class DomainAdsiToNetbios
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, string> _domainAdsiToNetbios = 
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly object _domainAdsiToNetbiosLock = new object();

    /// <summary>
    /// Returns the netbios name for the domain adsi or null when it is not known or adsiPath is null
    /// </summary>
    public static string GetDomainNetBios(string adsiPath)
    {
        // Null, empty or whitespace paths return null without taking the lock.
        if (string.IsNullOrWhiteSpace(adsiPath))
        {
            return null;
        }

        lock (_domainAdsiToNetbiosLock)
        {
            return _domainAdsiToNetbios.ContainsKey(adsiPath) ? _domainAdsiToNetbios[adsiPath] : null;
        }
    }

    public static void SetDomainAdsiToNetbios(Dictionary<string, string> domainAdsiToNetbios)
    {
        lock (_domainAdsiToNetbiosLock)
        {
            _domainAdsiToNetbios.Clear();
            _domainAdsiToNetbios.AddRange(domainAdsiToNetbios, true);
        }
    }
}
