using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using PrineMex.Domain;
using PrineMex.Logging;
using LogSection = PrineMex.Logging.LogSection;
using SnmpSharpNet;
using Oid = SnmpSharpNet.Oid;

internal sealed class SnmpV3Provider : SnmpProvider
{
    private readonly IPAddress address;
    private readonly string username;
    private readonly string authPassword;
    private readonly string privacyPassword;
    private readonly AuthenticationDigests authDigest;
    private readonly PrivacyProtocols privacyProtocol;
    private readonly string context;

    public SnmpV3Provider(string ipAddress, string username, string authPassword, string privacyPassword, byte flags, string context, int timeout = 4000)
    {
        this.username = username;
        this.authPassword = authPassword;
        this.privacyPassword = privacyPassword;
        this.context = context;
        this.Timeout = timeout;

        this.address = IPAddress.Parse(ipAddress);

        // The high nibble selects the privacy protocol; 0x23 gives AES128 here and SHA1 from the
        // low nibble below. Unknown values fall back to None.
        byte protocol = (byte)((flags & 0xF0) >> 4);
        switch (protocol)
        {
            case 0:
                this.privacyProtocol = PrivacyProtocols.None;
                break;
            case 1:
                this.privacyProtocol = PrivacyProtocols.DES;
                break;
            case 2:
                this.privacyProtocol = PrivacyProtocols.AES128;
                break;
            case 3:
                this.privacyProtocol = PrivacyProtocols.AES192;
                break;
            case 4:
                this.privacyProtocol = PrivacyProtocols.AES256;
                break;
            case 5:
                this.privacyProtocol = PrivacyProtocols.TripleDES;
                break;
            default:
                this.privacyProtocol = PrivacyProtocols.None;
                break;
        }

        byte digest = (byte)(flags & 0x0F);
        switch (digest)
        {
            case 0:
                this.authDigest = AuthenticationDigests.None;
                break;
            case 1:
                this.authDigest = AuthenticationDigests.MD5;
                break;
            case 2:
                this.authDigest = AuthenticationDigests.SHA1;
                break;
            default:
                this.authDigest = AuthenticationDigests.None;
                break;
        }

        this.context = context;

        Logger.LogSection(LogSection.SNMP_V3,
            LogLevel.TRACE,
            $"Scanning SNMPv3 for {ipAddress} " +
            "creating V3 provider with " +
            $"user={username}, " +
            $"privacypassword={MaskPassword(privacyPassword)}, " +
            $"authpass={MaskPassword(authPassword)}, " +
            $"flags={flags}, " +
            $"privacyprotocol={privacyProtocol}, " +
            $"authdigest={authDigest}, " +
            $"context={this.context}", LoggingType.Diagnostics);
    }

    public override SnmpVersion Version => SnmpVersion.Ver3;

    /// <summary>
    /// Only the length is logged, never the password characters.
    /// </summary>
    private static string MaskPassword(string password) => string.IsNullOrWhiteSpace(password) ? string.Empty : new string('*', password.Length);

    /// <summary>
    /// An explicit context always wins over the VLAN; an empty vlan leaves the context empty too.
    /// </summary>
    private void InitParameters(SecureAgentParameters parameters, string vlan)
    {
        // VLAN scanning uses context "vlan-x" and the standard SNMP context becomes empty, so we need to add that part
        if (!string.IsNullOrWhiteSpace(vlan))
        {
            vlan = "vlan-" + vlan;
        }
        parameters.SecurityName.Set(this.username);
        parameters.Authentication = this.authDigest;
        parameters.AuthenticationSecret.Set(this.authPassword);
        parameters.Privacy = this.privacyProtocol;
        parameters.PrivacySecret.Set(this.privacyPassword);
        parameters.ContextName.Set((!string.IsNullOrWhiteSpace(context)) ? context : vlan);
    }

    public override Dictionary<Oid, AsnType> Get(Pdu pdu, string vlan = "")
    {
        SnmpV3Packet result = null;
        try
        {

            using (UdpTarget target = new UdpTarget(this.address))
            {
                // Set the request timeout
                target.Timeout = this.Timeout;

                // Init our shared SNMP parameters
                SecureAgentParameters parameters = new SecureAgentParameters();
                // Parameters are set before discovery so it runs with the right user and context.
                this.InitParameters(parameters, vlan);

                // Execute the discovery, this will update our parameters
                target.Discovery(parameters);

                // Discovery rewrites the parameters, so the user settings are applied again before
                // the request.
                this.InitParameters(parameters, vlan);


                Logger.LogSection(LogSection.SNMP, LogLevel.DATA,
                    $"Performing an SNMP request. " +
                    $"SNMP Version: {this.Version}, " +
                    $"OID's: { string.Join(", ", pdu.VbList.Select(e => e.Oid.ToString())) }",
                    LoggingType.Diagnostics);

                // Both requests are sent and only the second result is kept.
                result = (SnmpV3Packet)target.Request(pdu, parameters); // first request returns invalid error code for port name
                result = (SnmpV3Packet)target.Request(pdu, parameters); // second request works well
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.SNMP, LogLevel.TRACE, ex,
                $"Error getting {pdu.VbList.FirstOrDefault()} from SNMPv3 on {address}", LoggingType.Diagnostics);
            return null;
        }

        if (result == null)
            return null;

        // A Report PDU signals an SNMPv3 security or discovery failure rather than data, so no
        // values are returned.
        if (result.Pdu.Type == PduType.Report)
        {
            string reportError = SNMPV3ReportError.TranslateError(result);
            Logger.LogSection(LogSection.SNMP, LogLevel.TRACE,
                $"Received report while getting {pdu.VbList.FirstOrDefault()} from SNMPv3 on {address}: {reportError}",
                LoggingType.Diagnostics);
            return null;
        }

        // Verify that we have no error
        if (result.Pdu.ErrorStatus == SnmpConstants.ErrTooBig)
        {
            // A too-big Get with several OIDs is resent one OID per request and the partial
            // results are merged; OIDs that fail are left out.
            switch(pdu.Type)
            {
                case PduType.Get:

                    // Attempt to split the request into seperate requests if we have multiple items
                    if (pdu.VbList.Count > 1 && (pdu.Type == PduType.Get || pdu.Type == PduType.GetBulk))
                    {
                        Logger.LogSection(LogSection.SNMP, LogLevel.TRACE,
                            $"SNMP result on target {address} too big, splitting the query.",
                            LoggingType.Diagnostics);

                        // Split it up into a request per item
                        Dictionary<Oid, AsnType> all = new Dictionary<Oid, AsnType>();
                        foreach (Vb oid in pdu.VbList)
                        {
                            var results = this.Get(new FixedPdu(new VbCollection() { oid }), vlan);
                            if (results != null)
                            {
                                foreach (var kvp in results)
                                {
                                    all[kvp.Key] = kvp.Value;
                                }
                            }
                        }

                        return all;
                    }

                    // A single OID cannot be split further, so it falls through and returns
                    // whatever bindings the response holds.
                    if (pdu.VbList.Count == 1)
                    {
                        Logger.LogSection(LogSection.SNMP, LogLevel.TRACE,
                            $"SNMP result on target {address} too big for {pdu.VbList.FirstOrDefault()}.",
                            LoggingType.Diagnostics);
                    }
                    else
                    {
                        Logger.LogSection(LogSection.SNMP, LogLevel.TRACE,
                            $"SNMP result on target {address} too big for empty PDU.",
                            LoggingType.Diagnostics);
                    }

                    break;
                case PduType.GetBulk:
                    {
                        // If it was a bulk request, retry it as a regular request
                        pdu.Type = PduType.GetNext;
                        // The request is reissued as GetNext on the same PDU object, so the
                        // caller's PDU type changes.
                        return this.Get(pdu, vlan);
                    }
            }
        }
        else if (result.Pdu.ErrorStatus != SnmpConstants.ErrNoError)
        {
            // This occurs when a requested OID doesn't exist. This is quite common as some OIDs only
            // exist on certain printers/asset types
            string error = $"SNMP target {address} has returned error code {SnmpError.ErrorMessage(result.Pdu.ErrorStatus)} " +
                $"on index {result.Pdu.ErrorIndex}: oid {(result.Pdu.ErrorIndex > 0 && result.Pdu.ErrorIndex <= result.Pdu.VbList.Count ? result.Pdu.VbList[result.Pdu.ErrorIndex - 1]?.ToString() : null) ?? string.Empty}";

            Logger.LogSection(LogSection.SNMP, LogLevel.TRACE, error, LoggingType.Diagnostics);
            return null;
        }

        // Serialize find the result
        return SerializeVariableBindings(result.Pdu.VbList);
    }

    /// <summary>
    /// The first binding for each OID wins; duplicates are ignored.
    /// </summary>
    private static Dictionary<Oid, AsnType> SerializeVariableBindings(VbCollection variableBindings)
    {
        Dictionary<Oid, AsnType> returnValues = new Dictionary<Oid, AsnType>(variableBindings.Count);
        foreach (var oid in variableBindings)
        {
            if (!returnValues.ContainsKey(oid.Oid))
            {
                // NoSuchObject and NoSuchInstance become null entries so callers can tell a
                // missing object from a real value.
                if (oid.Value is NoSuchObject || oid.Value is NoSuchInstance)
                {
                    // Add the value, but NULL it out! this way we can properly detect
                    // some SNMP return values that say the request is fucked up but the results are NOT.

                    // The reason we add the value here is again to detect errors in SNMP Get calls.
                    // When you do a GET and a specific Object doesn't exist empty, Windows will respond with
                    // NOERROR yet the Value for that Vb Will be set to NoSuchObject or No Instance.
                    // This throws off our detection for what's actually returned.
                    returnValues.Add(oid.Oid, null);
                }
                else
                {
                    returnValues.Add(oid.Oid, oid.Value);
                }
            }
        }
        return returnValues;
    }
    public override bool Valid
    {
        get
        {
            // MD5 is not permitted when the system enforces FIPS algorithms, so the configuration
            // is rejected before any network traffic.
            if (CryptoConfig.AllowOnlyFipsAlgorithms == true
                && this.authDigest == AuthenticationDigests.MD5)
            {
                Logger.LogSection(LogSection.SNMP, LogLevel.ERROR, 
                    $"SNMPv3 authentication configuration: {this.authDigest} is invalid due to AllowOnlyFipsAlgorithms: {CryptoConfig.AllowOnlyFipsAlgorithms}. FIPS enabled on this server.", LoggingType.Diagnostics);
                return false;
            }

            try
            {
                SecureAgentParameters parameters = new SecureAgentParameters();
                this.InitParameters(parameters, string.Empty);

                using (UdpTarget target = new UdpTarget(this.address))
                {
                    target.Timeout = this.Timeout;
                    // Valid means only that engine discovery succeeded with these credentials; no
                    // data is read.
                    return target.Discovery(parameters);
                }
            }
            catch(Exception ex)
            {
                Logger.LogSection(LogSection.SNMP, LogLevel.TRACE, ex,
                    $"Could not validate SNMPv3 on {this.address}", LoggingType.Diagnostics);
                return false;
            }

        }
    }

    #region Not Implemented

    /// <summary>
    /// Always returns an empty dictionary, so callers must use walks for SNMPv3.
    /// </summary>
    public override Dictionary<Oid, AsnType> GetBulk(string oid, int limit = 20)
    {
        // This is not implemented because SNMPv3 BULK has a big quirk.
        // When the PDU has multiple OID's, the MaxRepititions within the PDU only applies to the
        // last OID in the sequence.
        // Also, some agents cannot properly handle MaxRepititions so we are left with no choice than to
        // use regular SNMP walks.
        return new Dictionary<Oid, AsnType>();
    }

    #endregion
}
