/*
 * Contract for scanning one asset with a set of credentials, given both a raw connection and a
 * data context.
 */
using System.Collections.Generic;
using System.Data;
using Ralvorix.EF.Toolkit;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Credentials;

internal interface ICredentialScanner
{
	void ScanWithCredentials(ScanningAsset asset, IEnumerable<ICredential> credentials, IDbConnection connection, IDbContext dbContext, bool option1, bool option2);
}
