/*
 * Decides whether the app counts as initialized. It reads the stored semicolon-separated list of
 * initialized network ids and checks that every network in the security context appears in that
 * list.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using System;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Domain.Application
{
	public class AppInitializationQuery
	{
		public static bool IsAppInitialized()
		{
			var appConfigRepository = Ioc.Get<AppConfigRepository>();
			var securityContext = Ioc.Get<SecurityContext>();

			// A missing setting becomes an empty list, so the check fails unless the security
			// context has no networks, in which case All returns true.
			var initializedNetworkIdsCsv = appConfigRepository.GetInitializedNetworks() ?? "";
			var initializedNetworks = initializedNetworkIdsCsv.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			// Example: stored "a;b" with networks a and b gives true; with networks a and c it
			// gives false.
			return securityContext.Networks.All(n=>initializedNetworks.Contains(n.NetworkId));
		}
	}
}
