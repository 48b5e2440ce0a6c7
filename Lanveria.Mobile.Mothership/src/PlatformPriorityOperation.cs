/*
 * Platform hook for keeping an operation running. PubnubChannelPublisherService brackets each
 * background send with Begin and End.
 */
using System;
using Lanveria.Mobile.Mothership.Domain;

namespace Lanveria.Mobile.Mothership
{
	public interface PlatformPriorityOperation
	{
		string Identifier { get; }

		void Begin(Action onTimeExpired = null);

		void End();

		TimeSpan TimeLeft();
	}
}
