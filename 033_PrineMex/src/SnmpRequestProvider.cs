using System;
using System.Collections.Generic;
using System.Linq;
using SnmpSharpNet;
using PrineMex.Domain;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.ELinq;

/// <see cref="SnmpProvider"/>
internal sealed class SnmpRequestProvider : SnmpProvider
{
    private readonly SnmpVersion _snmpVersion;
    private readonly string _community;
    private readonly string _ipAddress;

    #region Properties

    /// <see cref="SnmpProvider.Version"/>
    public override SnmpVersion Version
    {
        get { return _snmpVersion; }
    }

    #endregion Properties
        
    #region Constructors

    public SnmpRequestProvider(SnmpVersion snmpVersion, string ipAddress, string snmpCommunity, int snmpTimeout = 4000)
    {
        _snmpVersion = snmpVersion;
        Timeout = snmpTimeout;
        _ipAddress = ipAddress;
        _community = snmpCommunity;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Performs a SNMP Get operation for the given <paramref name="pdu"/>.
    /// </summary>
    /// <param name="pdu">The Pdu containing the oids.</param>
    /// <param name="optionalSuffix">Optional suffix to use when building the SNMP request.</param>
    /// <returns>
    /// A dictionary with Oid's as keys and whose corresponding values have been retrieved.
    /// </returns>
    public override Dictionary<Oid, AsnType> Get(Pdu pdu, string optionalSuffix = "")
    {
        // full version may contain the suffix as an indicator of the target interface
        string fullVersion = string.IsNullOrWhiteSpace(optionalSuffix) ? _community : _community + "@" + optionalSuffix;

        var snmpProviderService = new SimpleSnmp(_ipAddress, fullVersion) {Timeout = Timeout};
        Logger.LogSection(LogSection.NONE, LogLevel.TRACE, $"Performing an SNMP request. SNMP Version: {Version}, OID's: {string.Join(", ", pdu.VbList.Select(vb => vb.Oid.ToString()))}");
        // The bulk result does not always work as expected.
        // We therefore fall back on the single results.
        var result = snmpProviderService.Get(Version, pdu);
        // A null result means the request failed; only SNMP v1 retries one OID at a time, since a
        // v1 agent rejects the whole request when any single OID fails.
        if (result != null || _snmpVersion != SnmpVersion.Ver1) return result;

        #region SNMP Version 1 single fall back

        bool anyEntryFound = false;
        result = new Dictionary<Oid, AsnType>();
        // The clone keeps the request settings of the original PDU, and its list is then refilled
        // with one binding per request.
        var singlePdu = (Pdu)pdu.Clone();
        foreach (Vb vb in pdu)
        {
            singlePdu.VbList.Clear();
            singlePdu.VbList.Add(vb);
            Logger.LogSection(LogSection.NONE, LogLevel.TRACE, $"Performing an SNMP fallback request. SNMP Version: {Version}, OID's: {string.Join(", ", pdu.VbList.Select(vb2 => vb2.Oid.ToString()))}");
            var resultTmp = snmpProviderService.Get(Version, singlePdu);
            if (resultTmp != null && resultTmp.ContainsKey(vb.Oid))
            {
                result.Add(vb.Oid, resultTmp[vb.Oid]);
                anyEntryFound = true;
            }
            else
            {
                // Failed OIDs are still listed with a null value, so callers see every requested
                // key.
                result.Add(vb.Oid, null);
            }
        }

        // When no single request succeeded, null is returned, the same as the failed combined
        // request.
        if (!anyEntryFound)
            return null;

        return result;

        #endregion SNMP Version 1 single fall back
    }

    /// <see cref="SnmpProvider.Valid"/>
    public override bool Valid 
    {
        get 
        {
            var snmpService = new SimpleSnmp(_ipAddress, _community) {Timeout = Timeout}; 
            return snmpService.Valid;
        }
    }

    public override Dictionary<Oid, AsnType> GetBulk(string root, int expectedSize = 20)
    {
        var rootSearch = root;
        var count = 0;
        var returners = new Dictionary<Oid, AsnType>();
        var snmpService = new SimpleSnmp(_ipAddress, _community);
        
        Guid logCorrelation = Guid.NewGuid();
        Logger.LogSection(LogSection.NONE, LogLevel.TRACE, $"Starting Bulk retrieval for $root {root} with expected size of {expectedSize}. TaskId:{logCorrelation}");
        
        // Each bulk response continues from the last OID it returned. The walk ends once the
        // expected size is reached or a round adds no new entry.
        do
        {
            count = returners.Count;
            var response = snmpService.GetBulk(new string[] { rootSearch });

            if (response?.Count > 0)
            {
                rootSearch = response.Last().Key.ToString();
                // Responses can run past the subtree; only OIDs equal to the root or below it are
                // kept.
                Dictionary<Oid, AsnType> resultTmp = response.Where(e => e.Key.ToString() == root || e.Key.ToString().StartsWith(root + ".", StringComparison.Ordinal)).ToDictionary(e => e.Key, e => e.Value);

                // Overlapping rounds can return the same OID again; the count then stops growing
                // and the loop ends.
                returners.AddRange(resultTmp, true);
            }
        } while (returners.Count < expectedSize && count < returners.Count);

        Logger.LogSection(LogSection.NONE, LogLevel.TRACE, $"Finished Bulk retrieval with {returners.Count} elements found. TaskId:{logCorrelation}");
        
        return returners;
    }
    #endregion Methods
}
