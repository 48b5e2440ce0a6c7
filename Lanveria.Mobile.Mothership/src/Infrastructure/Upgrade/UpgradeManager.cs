/*
 * Brings the database forward by reading the stored supported platform number and running each
 * numbered upgrade above it, in ascending order. After each upgrade succeeds, the stored number is
 * advanced. A false result from an upgrade, or any exception, stops the chain and yields false.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Upgrade
{
	public static class UpgradeManager
	{
		public static int CurrentPlatformNumber = 9;

		public static bool ApplyRequiredUpgrades(IDatabaseConnection databaseConnection)
		{
			return Upgrade(databaseConnection);
		}

		static bool Upgrade(IDatabaseConnection databaseConnection)
		{
			try
			{
				bool success = true;

				var appConfigRepo = new AppConfigSqlRepository(databaseConnection);
				// Example: a stored value of 1 skips upgrade 1 and runs upgrades 2 and 3, storing
				// 2 and then 3.
				int supportedPlatformNumber = appConfigRepo.GetSupportedPlatformNumber();

				// upgrade 1
				if (supportedPlatformNumber < 1)
				{
					LogManager.Info("Applying upgrade 1");
					success = Upgrades.Upgrade_1.Upgrade(databaseConnection);
					if (!success)
						return false;
					// Persisting right after each step means that if upgrade 2 then fails, the
					// next run resumes at 2 rather than reapplying 1.
					appConfigRepo.SetSupportedPlatformNumber(1);
					// Keeps the local copy in step so the following checks see the new level
					// without re-reading the repository.
					supportedPlatformNumber = 1;
				}

				// upgrade 2
				if (supportedPlatformNumber < 2)
				{
					LogManager.Info("Applying upgrade 2");
					success = Upgrades.Upgrade_2.Upgrade(databaseConnection);
					if (!success)
						return false;
					appConfigRepo.SetSupportedPlatformNumber(2);
					supportedPlatformNumber = 2;
				}

				// upgrade 3
				if (supportedPlatformNumber < 3)
				{
					LogManager.Info("Applying upgrade 3");
					success = Upgrades.Upgrade_3.Upgrade(databaseConnection);
					if (!success)
						return false;
					appConfigRepo.SetSupportedPlatformNumber(3);
					supportedPlatformNumber = 3;

				}

				return success;
			}
			catch (Exception error)
			{
				// Failures from the repository or from an upgrade end up here, and the stored
				// number stays at the last completed step.
				LogManager.Error(error.Message, error);
				return false;
			}
		}
	}
}
