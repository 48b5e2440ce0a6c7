using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Allows the definition of features that this specific build of the app can support.
	/// </summary>
    public class AppSupportedFeatures
	{
		/// <summary>
		/// The list of the features that this version of the app supports.
		/// </summary>
		public static readonly List<string> AppFeaturesList = new List<string>()
		{
			"multi_channel_group"
		};
	}
}
