/*
 * Manages the negotiated-terms setting in system config and the per-scan-server recognition
 * switch, reading and saving through injected repositories on the caller's database context. The
 * write methods save each change and then refresh the matching cache item. HasNegotiatedTerms
 * returns false when the setting is explicitly disabled. Otherwise it checks the license's
 * ordering email domain and then its order reference against stored hash lists.
 */
using System;
using System.Linq;
using Ralvorix.EF.Toolkit;
using PrineMex.BL;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.IBL.Recognition;
using PrineMex.IDL;
using PrineMex.Utilities.Hashing;

namespace PrineMex.Recognition
{
	public class NegotiatedTermsManager : INegotiatedTermsManager
	{
		private readonly IScanConfig scanConfig;
		private readonly ISystemConfigRepository configRepo;
		private readonly ISystemUpdateRepository systemUpdateRepository;
		private readonly IAsServerRepository asServerRepository;

		public NegotiatedTermsManager(IScanConfig scanConfig,
									ISystemConfigRepository configRepo,
									ISystemUpdateRepository systemUpdateRepository,
									IAsServerRepository asServerRepository)
		{
			this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
			this.asServerRepository = asServerRepository ?? throw new ArgumentNullException(nameof(asServerRepository));
			this.configRepo = configRepo ?? throw new ArgumentNullException(nameof(configRepo));
			this.systemUpdateRepository = systemUpdateRepository ?? throw new ArgumentNullException(nameof(systemUpdateRepository));
		}

		public void DisableDeviceRecognitionForAllScanServers(IDbContext dbContext)
		{
			// BS-18174 db.AsServers has many records. Expressions with function calls could degrade performance.
			// Better to fetch only what is needed instead of working with the whole collection.
			var scanServers = asServerRepository.FindBy(s => s.EnableAssetRecognition == true, dbContext);
			// Returning early skips the cache refresh when no server had recognition switched on.
			if (scanServers.Count == 0) return;

			foreach (var as_server in scanServers)
			{
				as_server.EnableAssetRecognition = false;
				// Each server is saved on its own, and the cache is refreshed once after the loop.
				asServerRepository.UpdateAndSave(as_server, dbContext);
			}

			systemUpdateRepository.UpdateCacheItems(dbContext, SystemUpdate.GetAssets);
		}

		public void UpdateNegotiatedTermsIfNotSet(IDbContext dbContext)
		{
			var config = configRepo.GetConfig(dbContext);
			// Only update the value if not set (CR-20860)
			if (!config.NegotiatedTerms.HasValue)
			{
				// A value that is already set, enabled or disabled, is left alone, so this method
				// never overrides an explicit disable.
				config.NegotiatedTerms = NegotiatedTerms.Enabled;
				configRepo.UpdateAndSave(config, dbContext);

				systemUpdateRepository.UpdateCacheItems(dbContext, SystemUpdate.SystemConfig);
			}
		}

		public bool HasNegotiatedTerms(IDbContext dbContext)
		{
			//if NegotiatedTerms is disabled, prevent further checks.
			var config = configRepo.GetConfig(dbContext);
			// A null setting is treated like enabled and falls through to the license checks.
			if (config.NegotiatedTerms.HasValue && config.NegotiatedTerms.Value == NegotiatedTerms.Disabled)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(scanConfig.LicenseCache.License.OrderedByEmail))
			{
				var email = scanConfig.LicenseCache.License.OrderedByEmail;
				if (email.Contains("@"))
				{
					var domainName = email.Split('@')[1];
					if (Hash.ContainsHash(LicenseHashes.VolumeLicenses(), domainName))
					{
						return true;
					}
				}
			}

			if (!string.IsNullOrEmpty(scanConfig.LicenseCache.License.OrderReference))
			{
				// Reached only when the email check found no match; the order reference is matched
				// against a separate hash list.
				if (Hash.ContainsHash(LicenseHashes.WebshopOrders(), scanConfig.LicenseCache.License.OrderReference)) return true;
			}

			return false;
		}
	}
}
