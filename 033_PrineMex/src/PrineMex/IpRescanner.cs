/*
 * Queues a rescan of one IP address through RescanQueue, using the rescan-by-IP method, a fixed
 * source label and fixed flags.
 */
using PrineMex.IBL;
using PrineMex.Utilities.BaseClasses;
namespace PrineMex
{
    public class IpRescanner : IIpRescanner
    {
        public IpRescanner()
        {
        }
        public void RescanIP(string ipAddress)
        {
            RescanQueue.QueueIpScan(ipAddress, ScanMethod.RescanByIp, "Asset Radar", true, false, true, false, 22, true, true, 5, false);
        }
    }
}
