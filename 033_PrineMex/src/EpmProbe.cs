/*
 * Checks a host for a specific endpoint mapper registration. It connects to TCP port 135, sends a
 * bind, and then issues lookup requests in a loop. Each request passes back the handle from the
 * previous response, and the loop runs until a response is missing or reports no more entries. The
 * result has three states: true if any entry's UUID matches the fixed GUID, false if none does,
 * and null when the bind fails or any exception occurs. Every exchange goes through
 * ReadWriteBytesAsync, which writes one message and gathers the response bytes that are buffered.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SimpleInjector;
using PrineMex.Utilities;
using PrineMex.Domain;
using PrineMex.Logging;
using System.Threading.Tasks;
using System.Net.Sockets;
using PrineMex.IpScanning.Protocols.EPM;
using PrineMex.Domain.Scanning.IpScanning;
using System.Linq;

static class EpmProbe
{
    /// <summary>
    /// This is the interface UUID that is compared against each lookup entry.
    /// </summary>
    private static readonly Guid toBeFoundUUID = new Guid("06bba54a-be05-49f9-b0a0-30f790261023");
    
    public static async Task<bool?> CheckEpmServiceAsync(string ip)
    {
        Logger.LogSection(LogSection.HostDiscovery, LogLevel.Debug,
            $"Check EPM for {ip}");

        bool foundUUID = false;

        try
        {
            using (var client = new TcpClient(ip, 135))
            using (var stream = client.GetStream())
            {
                //Bind to endpoint mapper
                if (!await WriteBindRequestAsync(stream))
                {
                    Logger.LogSection(LogSection.HostDiscovery, LogLevel.Debug,
                        $"Check EPM: Could not connect to {ip}");
                    // Null tells callers the check could not run, as distinct from false, which
                    // means not found.
                    return null;
                }

                //first request
                int callId = 1;
                // Call IDs start at 1 and increase per request, and the first lookup carries no
                // context handle.
                EpmLookupResponse response = await ReadSingleELmResponseAsync(stream, callId++, null);

                // The loop also stops when ReadSingleELmResponseAsync returns null for data that
                // is not a response.
                while (response != null && response.ResponseCode != DceRpcMessages.ResponseCodes.NoMoreEntries)
                {
                    if (response.UUID == toBeFoundUUID)
                    {
                        foundUUID = true;
                    }
                    //next request
                    response = await ReadSingleELmResponseAsync(stream, callId++, response.Handle);
                }
            }
        }
        catch (Exception e)
        {
            Logger.LogSection(LogSection.HostDiscovery, LogLevel.Error, e, $"Error querying EPM for {ip}");
            return null;
        }

        Logger.LogSection(LogSection.HostDiscovery, LogLevel.Debug,$"Check EPM: Security Center service was{(foundUUID ? String.Empty : "n't")} found for {ip}");

        return foundUUID;
    }

    //Bind to endpoint mapper interface
    private static async Task<bool> WriteBindRequestAsync(NetworkStream stream)
    {
        var bytes = DceRpcMessages.GetBindMessage(2);
        var callIdBytes = (await ReadWriteBytesAsync(stream, bytes));
        // The bind succeeds only with at least three response bytes and a third byte of 12, so an
        // empty reply after a timeout yields false.
        return callIdBytes.Count > 2 && callIdBytes[2] == 12;
    }

    //query endpoint mapper for new entries
    private static async Task<EpmLookupResponse> ReadSingleELmResponseAsync(NetworkStream stream, int callId, byte[] contextHandle)
    {
        var data = await ReadWriteBytesAsync(stream, DceRpcMessages.GetLookupRequestMessage(callId, contextHandle));
        var response = new EpmLookupResponse(data);
        // Mapping a non-response to null ends the caller's paging loop.
        return response.IsResponse ? response : null;
    }

    //writes bytes to stream and returns response
    private static async Task<List<byte>> ReadWriteBytesAsync(NetworkStream stream, byte[] data)
    {
        await stream.WriteAsync(data, 0, data.Length);
        await stream.FlushAsync();

        int bitch = 0;
        // The loop polls every 5 ms for at most 2000 rounds, about 10 seconds, before giving up
        // and returning whatever is buffered, possibly nothing.
        while (!stream.DataAvailable)
        {
            await Task.Delay(5);
            if(++bitch >= 2000)
            { 
                Logger.LogSection(LogSection.HostDiscovery, LogLevel.Debug, "Querying EPM reached maximum retries.");
                break;
            }
        }
        
        var buffer = new byte[1024];
        var responseData = new List<byte>();

        var bytesRead = stream.DataAvailable ? await stream.ReadAsync(buffer, 0, buffer.Length) : 0;
        // Reading stops as soon as no more bytes are buffered, and the bytes are accumulated in
        // 1024-byte chunks.
        while (bytesRead > 0)
        {
            // Take(bytesRead) copies only the filled part of the reused buffer.
            responseData.AddRange(buffer.Take(bytesRead));

            bytesRead = stream.DataAvailable ? await stream.ReadAsync(buffer, 0, buffer.Length) : 0;
        }

        return responseData;
    }
}
