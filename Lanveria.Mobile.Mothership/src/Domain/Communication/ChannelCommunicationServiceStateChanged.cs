/*
 * A transient event that carries the previous and the new state and activity of the channel
 * communication service, so a subscriber can react to the transition itself. All four values are
 * set once in the constructor and cannot change afterwards.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
	public class ChannelCommunicationServiceStateChanged : TransientEvent
	{

		/// <summary>
		/// Parameters come as the two states and then the two activities, so the order of arguments
		/// matters at call sites.
		/// </summary>
		public ChannelCommunicationServiceStateChanged(ChannelCommunicationServiceStates previousState, ChannelCommunicationServiceStates state, ChannelCommunicationServiceActivities previousActivity, ChannelCommunicationServiceActivities activity)
		{
			PreviousActivity = previousActivity;
			Activity = activity;
			PreviousState = previousState;
			State = state;
		}

		public ChannelCommunicationServiceStates PreviousState { get; }
		public ChannelCommunicationServiceStates State { get;  }
		public ChannelCommunicationServiceActivities Activity { get; }
		public ChannelCommunicationServiceActivities PreviousActivity { get; }

	}
}
