/*
 * Contract with a single argument-free workgroup scan operation.
 */
namespace PrineMex.Interfaces;

public interface IWorkgroupScanning
{
    void WorkgroupScan();
}
