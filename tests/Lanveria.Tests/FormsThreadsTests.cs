using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lanveria.Forms.Controllers;
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Xamarin.Forms;
using Xunit;

namespace Lanveria.Tests
{
    public class FormsThreadsTests
    {
        private static MessageModel Build(string content, string formattedContent)
        {
            var controller = new MessageController("home") { ChannelMembers = new ObservableCollection<UserModel> { new UserModel("u2", "Jane", "Doe") } };
            var thread = new ThreadModel(new PrivateMessageChannel("c1", "n1", "home", "u2", true), null, "Jane Doe");
            var message = new ChannelTextMessage("m1", "c1", "s1", "u2", content, DateTime.Now, DateTime.Now, "Sent", false, formattedContent, null, false);
            return controller.BuildMessage(thread, message, "Jane Doe", false, false);
        }

        private static string Shown(MessageModel model) => string.Concat(model.FormattedMessageText.Spans.Select(s => s.Text));

        [Fact]
        public void Formatted_mentions_show_member_names_and_unknown_users()
        {
            var model = Build("[@u2||Jane Doe] hi", "<Uu2> hi <Uu9>");

            Assert.Equal("@Jane Doe hi @Unknown", Shown(model));
            Assert.Equal(Color.Blue, model.FormattedMessageText.Spans[0].TextColor);
        }

        [Fact]
        public void A_single_tagged_mention_without_formatted_content_is_formatted()
        {
            Assert.Equal("@Jane Doe hi", Shown(Build("[@u2||Jane Doe] hi", null)));
        }

        [Fact]
        public void Text_without_mentions_stays_plain()
        {
            var model = Build("hello there", null);

            Assert.Null(model.FormattedMessageText);
            Assert.Equal("hello there", model.MessageText);
        }
    }
}
