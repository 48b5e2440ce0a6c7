/*
 * Part of the chat page that binds named controls to ChatViewModel properties in code. The
 * collection view and the list view both show the same Messages. The collection view runs
 * LoadEarlierMessagesCommand once the number of items left to scroll drops to ItemThreshold.
 */
using System;
using Lanveria.Forms.Controls.Framework;
using Lanveria.Forms.ViewModels.Threads;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
	public partial class ChatView : BaseContentPage<ChatViewModel>, IDisposable
	{
		/// <summary>
		/// Must run after InitializeComponent, which creates these named controls; the constructor
		/// calls it right after.
		/// </summary>
		private void ApplyBindings()
		{
			messagesCollectionView.SetBinding(ItemsView.ItemsSourceProperty, nameof(ChatViewModel.Messages));
			messagesCollectionView.SetBinding(ItemsView.RemainingItemsThresholdProperty, nameof(ChatViewModel.ItemThreshold));
			messagesCollectionView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, nameof(ChatViewModel.LoadEarlierMessagesCommand));

			messageslistview.SetBinding(ListView.ItemsSourceProperty, nameof(ChatViewModel.Messages));

			mentionListView.SetBinding(ListView.ItemsSourceProperty, nameof(ChatViewModel.FilteredUsers));

			QuoteGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(ChatViewModel.ShowMessageGrid));
			// These paths go through ReplyMessageModel on the view model, so the quote label and
			// image stay empty while it is null.
			LabelQuoteMessage.SetBinding(Label.TextProperty, "ReplyMessageModel.MessageText");
			ImageTest.SetBinding(Image.SourceProperty, "ReplyMessageModel.MediaImageSource");

			// Two-way, so text typed in the editor is written back to Message.
			messageEditor.SetBinding(Editor.TextProperty, nameof(ChatViewModel.Message), BindingMode.TwoWay);

			cameraLabel.SetBinding(Button.CommandProperty, nameof(ChatViewModel.CameraSendCommand));
		}
	}
}
