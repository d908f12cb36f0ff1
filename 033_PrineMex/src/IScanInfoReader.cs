/*
 * Contract with a cancellable wait and a parser that turns a named stream into scan information.
 */
using System.IO;
using System.Threading;
using PrineMex.Domain.Echo;

internal interface IScanInfoReader
{
	void WaitForCompletion(CancellationToken cancellationToken);

	LsScanInfo ParseScanInfo(Stream stream, string name);
}
