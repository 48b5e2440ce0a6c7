/*
 * Converts stored channel messages into MessageModel rows for the chat and mentions views. Both
 * BuildMessage overloads start from a plain text row. The ChannelMenuChannelModel overload adds
 * mentions-list thread labels and handles only text. The ThreadModel overload also turns media,
 * PDF, reply, pinned, unpinned, interactive and contact messages into their own MessageModel
 * subclasses. Text goes through mention resolution: FormattedContent with <U…> tokens goes to
 * buildmentions2; otherwise checkmentionsincontent rewrites a leading [@…||name] tag and
 * buildmentions matches @ or # words. Both helpers read the shared ChannelMembers and HomeUserId,
 * which must be set before building, or mentions stay plain text.
 */
using Ninject;
using Ninject.Parameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Lanveria.Forms.Controllers
{
    public class MessageController
    {
        /// <summary>
        /// Overwritten with the incoming message at the start of each BuildMessage call.
        /// </summary>
        private ChannelMessage Message { get; set; }
        /// <summary>
        /// Members that mentions are matched against: by UserId in buildmentions2, and by first
        /// plus last name without spaces in buildmentions. When this is null or empty, both helpers
        /// return no formatted text, so rows get plain text only.
        /// </summary>
        public ObservableCollection<UserModel> ChannelMembers { get; set; }
        /// <summary>
        /// A mention of this UserId gets the app's SuccessColor resource in the spans and red in
        /// the HTML string; every other mention is blue.
        /// </summary>
        public string HomeUserId { get; set; }

        /// <summary>
        /// Only the home user is set here; ChannelMembers stays null until assigned, and until then
        /// mention formatting is off.
        /// </summary>
        public MessageController(string homeUserId)
        {
            HomeUserId = homeUserId;
        }

        /// <summary>
        /// Builds a mentions-list row for a channel menu entry. Only ChannelTextMessage gets text;
        /// any other message type comes back as a Text row that carries only its header fields.
        /// </summary>
        public MessageModel BuildMessage(ChannelMenuChannelModel channel, ChannelMessage message, string SenderHandle, bool isHomeUser, bool isSystemMessage)
        {
            Message = message;
            // The defaults describe a plain text row. SenderName falls back to "Lanveria" when the
            // handle is null or empty. IsInMentionsList and NetworkId are not set by the
            // ThreadModel overload.
            MessageModel messageModel =
                new MessageModel()
                {
                    TextType = TextType.Text,
                    MessageType = MessageType.Text,
                    MessageOrigin = MessageOrigin.Message,
                    MessageLegacyType = MessageLegacyType.ChannelTextMessage,
                    Id = message.Id,
                    ThreadId = channel.ChannelId,
                    IsInMentionsList = true,
                    NetworkId = channel.NetworkId,
                    SenderName = string.IsNullOrEmpty(SenderHandle) ? "Lanveria" : SenderHandle,
                    SenderInitials = string.Empty,
                    Date = message.TimeSent,
                    IsHomeUser = isHomeUser,
                    State = message.State,
                    IsSystemMessage = isSystemMessage,
                    Message = message
                };

            // Adding thread details for Patient Case
            if (channel.ChannelType == typeof(PatientGroupChannel))
            {
                // MessageModel.UpdateChannelName finds the label by its ": " separator, so these
                // prefixes must keep that form for a rename to apply. Example: sender Ann in
                // channel Ward 3 gives "Ann mentioned you in " and "Patient Thread: Ward 3".
                messageModel.ThreadSender = messageModel.SenderName + " mentioned you in ";
                messageModel.ThreadName = "Patient Thread: " + channel.ChannelHeader;

            } else if (channel.ChannelType == typeof(PrivateGroupChannel))
            {
                messageModel.ThreadSender = messageModel.SenderName + " mentioned you in ";
                messageModel.ThreadName = "Group: " + channel.ChannelHeader;
            } else
            {
                // Other channel types get a single space, which has no ": " so UpdateChannelName
                // leaves it alone; ThreadSender stays null.
                messageModel.ThreadName = " ";
            }

            if (message is ChannelTextMessage txt)
            {
                messageModel.MessageType = MessageType.Text;
                messageModel.MessageOrigin = MessageOrigin.Message;
                // A deleted message shows fixed text, and its content is never parsed for
                // mentions.
                if (txt.IsDeleted)
                {
                    messageModel.IsDeleted = txt.IsDeleted;
                    messageModel.MessageText = "This message has been deleted";
                }
                else
                {
                    string msgcontent = txt.Content;
                    string formattedmsgcontent = txt.FormattedContent;

                    if (!string.IsNullOrEmpty(formattedmsgcontent)) // formatted version has <U1234> instead of userid
                    {
                        (FormattedString, string, string) result = buildmentions2(msgcontent, formattedmsgcontent);

                        // buildmentions2 returns null when there are no members or no <U…> tokens;
                        // only then is the plain Content tried for name mentions.
                        if (result.Item1 != null)
                        {
                            messageModel.FormattedMessageText = result.Item1;
                        }
                        else
                        {
                            // check for user-based @ mention
                            string newcontent = checkmentionsincontent(msgcontent);
                            (FormattedString, string, string) result2 = buildmentions(newcontent);
                            if (result2.Item1 != null)
                            {
                                messageModel.FormattedMessageText = result2.Item1;
                            }
                            else
                            {
                                // In this branch the plain text is the content as rewritten by
                                // checkmentionsincontent, whereas the branch below falls back to
                                // the original Content.
                                messageModel.MessageText = result2.Item2;
                            }
                        }
                    }
                    else
                    {
                        // check for user-based @ mention
                        string newcontent = checkmentionsincontent(msgcontent);
                        (FormattedString, string, string) result = buildmentions(newcontent);
                        if (result.Item1 != null)
                        {
                            messageModel.FormattedMessageText = result.Item1;
                        }
                        else
                        {
                            // Reached when no @ or # word was found or no members are known, so
                            // the stored Content is shown unchanged, including any [@…] tag.
                            messageModel.MessageText = msgcontent;
                        }
                    }
                }
            }

            return messageModel;
        }

        /// <summary>
        /// Builds a chat row for a thread and picks the row class from the message's runtime type.
        /// The token only guards the asynchronous thumbnail load for images; everything else is
        /// built synchronously.
        /// </summary>
        public MessageModel BuildMessage(ThreadModel thread, ChannelMessage message,
            string SenderHandle, bool isHomeUser, bool isSystemMessage, CancellationToken token = default)
        {
            Message = message;
            MessageModel messageModel = 
                new MessageModel() { 
                    TextType = TextType.Text, 
                    MessageType = MessageType.Text,
                    MessageOrigin = MessageOrigin.Message, 
                    MessageLegacyType = MessageLegacyType.ChannelTextMessage,
                    Id = message.Id,
                    ThreadId = thread.ChannelId,
                    SenderName = string.IsNullOrEmpty(SenderHandle) ? "Lanveria" : SenderHandle,
                    SenderInitials = string.Empty,
                    Date = message.TimeSent,
                    IsHomeUser = isHomeUser,
                    State = message.State,
                    IsSystemMessage = isSystemMessage,
                    Message = message
                };
            
            
        
            // Same mention handling as the channel-menu overload; only the reply check after it is
            // extra.
            if (message is ChannelTextMessage txt)
            {
                messageModel.MessageType = MessageType.Text;
                messageModel.MessageOrigin = MessageOrigin.Message;
                if (txt.IsDeleted)
                {
                    messageModel.IsDeleted = txt.IsDeleted;
                    messageModel.MessageText = "This message has been deleted";
                }
                else
                {
                    string msgcontent = txt.Content;
                    string formattedmsgcontent = txt.FormattedContent;

                    if(!string.IsNullOrEmpty(formattedmsgcontent)) // formatted version has <U1234> instead of userid
                    {
                        (FormattedString, string, string) result = buildmentions2(msgcontent, formattedmsgcontent);
                        
                        if(result.Item1 != null)
                        {
                            messageModel.FormattedMessageText = result.Item1;
                        } else
                        {
                            // check for user-based @ mention
                            string newcontent = checkmentionsincontent(msgcontent);
                            (FormattedString, string, string) result2 = buildmentions(newcontent);
                            if (result2.Item1 != null)
                            {
                                messageModel.FormattedMessageText = result2.Item1;
                            } else
                            {
                                messageModel.MessageText = result2.Item2;
                            }
                        }
                    }
                    else
                    {
                        // check for user-based @ mention
                        string newcontent = checkmentionsincontent(msgcontent);
                        (FormattedString, string, string) result = buildmentions(newcontent);
                        if (result.Item1 != null)
                        {
                            messageModel.FormattedMessageText = result.Item1;
                        } else
                        {
                            messageModel.MessageText = msgcontent;
                        }
                    }
                }

                // A non-empty ReplyToId returns a ReplyToMessageModel built from the finished row,
                // with origin ReplyTo and the target id; a null or empty one keeps the plain row.
                if (!string.IsNullOrEmpty(txt.ReplyToId))
                {
                    return new ReplyToMessageModel(messageModel)
                    {
                        MessageType = MessageType.Text,
                        MessageOrigin = MessageOrigin.ReplyTo,
                        MessageLegacyType = MessageLegacyType.ChannelTextMessage,
                        ReplyToId = txt.ReplyToId
                    };
                }
            }
            else if (message is ChannelMediaMessage media)
            {
                // Deleted media returns the base row before the helper is created, so no media
                // lookup or thumbnail load happens.
                if (media.IsDeleted)
                {
                    messageModel.IsDeleted = media.IsDeleted;
                    messageModel.MessageText = "This message has been deleted";
                    return messageModel;
                }

                // Ninject's ConstructorArgument fills the helper constructor's parameter named
                // message with this media message, so that parameter name must stay as it is.
                ChannelMediaMessageHelper channelMediaMessageHelper = 
                   Ioc.Get<ChannelMediaMessageHelper>(
                        new ConstructorArgument("message", media));

                // String == is an ordinal, case-sensitive comparison: only the exact text
                // application/pdf gives a PDF row, and every other MIME type, including an
                // upper-case variant, falls through to the image row.
                if (channelMediaMessageHelper.MimeType == "application/pdf")
                {
                    PDFMessageModel pdfMessageModel = new PDFMessageModel(messageModel);
                    pdfMessageModel.Id = message.Id;
                    pdfMessageModel.ChannelMediaMessageHelper = channelMediaMessageHelper;
                    pdfMessageModel.MessageType = MessageType.PDF;
                    pdfMessageModel.MessageOrigin = MessageOrigin.PDF;
                    pdfMessageModel.MessageLegacyType = MessageLegacyType.ChannelMediaMessage;
                    pdfMessageModel.IsDeleted = media.IsDeleted;
                    pdfMessageModel.MediaName = media.Filename;
                    if (!string.IsNullOrEmpty(media.Caption))
                    {
                        pdfMessageModel.MessageText = media.Caption;
                    }
                    else
                    {
                        // Without a caption, the PDF row shows the fixed label "pdf file".
                        pdfMessageModel.MessageText = "pdf file";
                    }
                    return pdfMessageModel;

                }
                
                // Any media that is not a PDF is treated as an image row.
                MediaMessageModel resultMedia = new MediaMessageModel(messageModel);
               
                resultMedia.Id = message.Id;
                resultMedia.ChannelMediaMessageHelper = channelMediaMessageHelper;
                resultMedia.MessageType = MessageType.Image;
                resultMedia.MessageOrigin = MessageOrigin.Image;
                resultMedia.MessageLegacyType = MessageLegacyType.ChannelMediaMessage;
                resultMedia.MessageText = media.Caption;
                resultMedia.IsDeleted = media.IsDeleted;
                // Null when SharedMedia() returns null.
                resultMedia.ImageUrl = channelMediaMessageHelper.SharedMedia()?.ContentUrl;
                // The shown name is the caption when present, else the filename; for example, an
                // empty caption and filename scan.jpg give scan.jpg.
                if(!string.IsNullOrEmpty(media.Caption))
                {
                    resultMedia.MediaName = media.Caption;
                } else
                {
                    resultMedia.MediaName = media.Filename;
                }


                // A load starts only when the shared media reports thumbnail content; the row is
                // returned at once and its ImageArray is filled in later.
                if (channelMediaMessageHelper.SharedMedia()?.HasThumbContent ?? false)
                {
                    if (!string.IsNullOrEmpty(media.Caption))
                    {
                        resultMedia.MediaName = media.Caption;
                    }
                    else
                    {
                        resultMedia.MediaName = media.Filename;
                    }
                    channelMediaMessageHelper.LoadThumbContent((thumbContent) => 
                    {
                        // Whatever thread the callback runs on, the assignment is posted to the
                        // main thread. A token cancelled by then drops the thumbnail, and any
                        // exception is logged there rather than thrown.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                if (!token.IsCancellationRequested)
                                {
                                    resultMedia.ImageArray = thumbContent;
                                }
                            }
                            catch (Exception e)
                            {
                                LogManager.Error(e.Message, e);
                            }
                        });
                    }, token);
                }

                return resultMedia;
            }
            else if (message is ChannelPinnedMediaMessage pinned)
            {
                // Pinned media shows as a generated sentence in a text row. It uses SenderHandle
                // as given, not the "Lanveria" fallback, so a null handle adds nothing before "
                // has pinned".
                messageModel.MessageType = MessageType.Text;
                messageModel.MessageOrigin = MessageOrigin.Message;
                messageModel.MessageLegacyType = MessageLegacyType.ChannelPinnedMediaMessage;
                messageModel.Id = message.Id;
                ChannelPinnedMediaMessage pinnedMessage = (ChannelPinnedMediaMessage)message;

                if (thread.ChannelType == typeof(PatientGroupChannel))
                {
                    // Example: handle Ann and PinTitle X-ray in a patient thread give "Ann has
                    // pinned new media to the case file with the caption X-ray"; a blank or
                    // whitespace title ends the sentence after "case file".
                    messageModel.MessageText = SenderHandle + " has pinned new media to the case file" + 
                        (string.IsNullOrWhiteSpace(pinnedMessage.PinTitle) ? "" : 
                        $" with the caption {pinnedMessage.PinTitle}");
                }
                else
                {
                    // Other channels use "titled" instead, giving for example "Ann has pinned new
                    // media titled X-ray".
                    messageModel.MessageText = SenderHandle + " has pinned new media" +
                        (string.IsNullOrWhiteSpace(pinnedMessage.PinTitle) ? "" :
                        $" titled {pinnedMessage.PinTitle}");
                }

                return messageModel;
            }
            else if (message is ChannelPinnedMediaRemovedMessage removed)
            {
                messageModel.Id = message.Id;
                messageModel.MessageType = MessageType.Text;
                messageModel.MessageOrigin = MessageOrigin.Message;
                messageModel.MessageLegacyType = MessageLegacyType.ChannelPinnedMediaRemovedMessage;
                ChannelPinnedMediaRemovedMessage removedMessage = 
                    (ChannelPinnedMediaRemovedMessage)message;
                // The removal wording follows the same split: patient threads say "case file" and
                // "with the caption", others say "removed pinned media" and "titled".
                if (thread.ChannelType == typeof(PatientGroupChannel))
                {
                    messageModel.MessageText = SenderHandle + " has removed media from the case file" +
                        (string.IsNullOrWhiteSpace(removedMessage.PinTitle) ? "" :
                        $" with the caption {removedMessage.PinTitle}");
                }
                else
                {
                    messageModel.MessageText = SenderHandle + " removed pinned media" +
                        (string.IsNullOrWhiteSpace(removedMessage.PinTitle) ? "" :
                        $" titled {removedMessage.PinTitle}");
                }
                return messageModel;
            }
            else if (message is ChannelInteractiveMessage interactiveMessage)
            {
                // The interactive row copies the base row; FormName and URL below come from the
                // JSON in Content.
                InteractiveMessageModel icl = new InteractiveMessageModel(messageModel)
                {
                    Id = message.Id,
                    MessageLegacyType = MessageLegacyType.ChannelInteractiveMessage


                };
                // Content must be a JSON array of attachment objects. An empty array makes
                // content[0] throw, and the literal null deserializes to a null list, so both fail
                // the whole build.
                var content = JsonConvert.DeserializeObject<List<ChannelInteractiveMessageResponseMessage
                .ChannelInteractiveMessageResponseMessageAttachmentsContent>>(interactiveMessage.Content);
                icl.MessageOrigin = MessageOrigin.Interactive;
                icl.MessageType = MessageType.Text;
                icl.FormName = content[0]?.Text;
                // The URL comes from the first button of the first attachment. A null first
                // attachment leaves contentitem null, and missing or empty Buttons throw here.
                var contentitem =
                    content[0]?.Buttons[0];

                // The Uri constructor throws for a null, relative or malformed URL, so only an
                // absolute URL reaches icl.URL.
                Uri url = new Uri(contentitem.Url);

                icl.URL = contentitem.Url;

                return icl;

            }
            else if (message is ChannelContactSharingMessage contactMessage)
            {
                // The legacy type is set before the deleted check, so a deleted contact row still
                // reports ChannelContactSharingMessage.
                messageModel.MessageLegacyType = MessageLegacyType.ChannelContactSharingMessage;
                if (contactMessage.IsDeleted)
                {
                    messageModel.IsDeleted = contactMessage.IsDeleted;
                    messageModel.MessageText = "This message has been deleted";
                    return messageModel;
                }
                

                ContactMessageModel contactMessageModel = new ContactMessageModel(messageModel);
                contactMessageModel.Id = message.Id;
                contactMessageModel.MessageLegacyType = MessageLegacyType.ChannelContactSharingMessage;
                var allPhoneNumbers =new List<string>();
                contactMessageModel.MessageOrigin = MessageOrigin.Contact;

                // The name comes from Fullname, then Organization, then the literal "Contact".
                // Content itself must not be null.
                if (!string.IsNullOrEmpty(contactMessage.Content.Fullname))
                {
                    contactMessageModel.ContactName = contactMessage.Content.Fullname;
                }
                else if (!string.IsNullOrEmpty(contactMessage.Content.Organization))
                {
                    contactMessageModel.ContactName = contactMessage.Content.Organization;
                }
                else
                {
                    contactMessageModel.ContactName = "Contact";
                }

                return contactMessageModel;
            }

            // Message types not matched above return the base text row with no MessageText.
            return messageModel;
        }

        /// <summary>
        /// Matches @ or # words in plain text against member names and returns (formatted spans,
        /// plain text, HTML). The plain slot is set only when nothing was formatted; the other two
        /// are set together.
        /// </summary>
        private (FormattedString, string, string) buildmentions(string content2)
        {

            // With no members there is nothing to match, so the content goes back as plain text.
            if (ChannelMembers == null || ChannelMembers?.Count == 0)
            {
                // no members to check against user id
                return (null, content2, null);
            }
            // \S already covers _ and -, so a token runs to the next whitespace and takes trailing
            // punctuation with it: "@JaneDoe," does not equal "@JaneDoe" and stays unresolved.
            var regex = new Regex("([@#][\\S_-]+)");
            MatchCollection matches = regex.Matches(content2);
            int currentLocation = 0;
            FormattedString messageresult = new FormattedString();
            string htmlmessageresult = string.Empty;
            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {


                    string matchedstring = match.Value;

                    // A member matches when "@" plus first and last name, with all spaces removed,
                    // equals the token exactly. Case matters, the first such member wins, and a #
                    // token can never match because the built string starts with @.
                    UserModel user = ChannelMembers.Where(
                         x => ("@" + x.FirstName + x.LastName).Replace(" ", "") == matchedstring).FirstOrDefault();

                    // An unmatched token is not consumed: currentLocation stays put, so its text
                    // comes out later inside the surrounding plain span.
                    if (user != null)
                    {
                        string mentionstring = "@" + user.FirstName + " " + user.LastName;

                        // Example: for "hi @JaneDoe there" with member Jane Doe, the match is at 3
                        // with length 8. So "hi " becomes a span, "@Jane Doe" a coloured span, and
                        // currentLocation moves to 11 for the tail " there".
                        string presubstr = content2.Substring(currentLocation, match.Index - currentLocation);
                        if (!string.IsNullOrEmpty(presubstr))
                        {
                            messageresult.Spans.Add(new Span() { Text = presubstr });
                            htmlmessageresult += presubstr;
                        }

                        messageresult.Spans.Add(
                                                new Span()
                                                {
                                                    Text = mentionstring,
                                                    TextColor = user.UserId == HomeUserId ? (Color)Application.Current.Resources["SuccessColor"] :
                                                        Color.Blue
                                                });
                        string color = user.UserId == HomeUserId ? "color:red" : "color:blue";
                        htmlmessageresult = htmlmessageresult +
                            "<span style=\"" + color + "\">" + mentionstring + "</span>";

                        currentLocation = match.Index + match.Length;
                    }
                }
                // Text after the last resolved mention becomes the final span.
                if (currentLocation < content2.Length)
                {
                    string postsubstr = content2.Substring(currentLocation, content2.Length - currentLocation);
                    if (!string.IsNullOrEmpty(postsubstr))
                    {
                        messageresult.Spans.Add(new Span() { Text = postsubstr });
                        htmlmessageresult += postsubstr;
                    }

                }
                // Any @ or # token gives a non-null result here, even when no member matched; in
                // that case the whole content is one plain span.
                return (messageresult, null, htmlmessageresult);
            }


            return (null, content2, null);

        }

        private string checkmentionsincontent(string content, bool removepsace = true)
        {
            string result = string.Empty;
            if (content.StartsWith("[@"))
            {
                //contains user-based tag, Content type if Textmessage, can't check for formatted version, as mention names are in the regular Content message
                int lastpos = content.IndexOf("]");
                // Content that starts with "[@" cannot have "]" at 0 or 1, so this only catches a
                // missing "]" (-1).
                if (lastpos < 2)
                {
                    return content;
                }
                string mentiondetails = content.Substring(2, lastpos - 2);
                string[] spaceremovedcontent = mentiondetails.Split(new string[] { "||" },
                    System.StringSplitOptions.None);
                if (spaceremovedcontent.Length == 2)
                {
                    // Example: in "[@7||Jane Doe] hi", "]" is at 13 and the details "7||Jane Doe"
                    // are 11 characters, so the rest starts at 11 + 3 = 14. That gives " hi" and
                    // the result "@JaneDoe hi".
                    string realcontent = content.Substring(mentiondetails.Length + 3); // start of actual message, skip  "]:"
                    if (removepsace)
                    {
                        string username = string.Join("", spaceremovedcontent[1].Split(new string[] { " " },
                        StringSplitOptions.None));
                        result = "@" + username + realcontent;
                    }
                    else
                    {
                        result = "@" + spaceremovedcontent[1] + realcontent;
                    }
                    

                    return result;

                }
            }


            return content;

        }

        private (FormattedString, string, string) buildmentions2(string content, string formattedcontent)
        {

            FormattedString result = new FormattedString();
            string htmlresult = string.Empty;
            // With no members, or further down with no token, the unformatted content comes back
            // in the plain slot so the caller can try name mentions instead.
            if (ChannelMembers == null || ChannelMembers.Count == 0)
            {
                return (null, content, null);
            }

            // \S+ is greedy, so two tokens with no whitespace between them, such as "<U1><U2>",
            // form one match whose id "1><U2" matches no member.
            var regex = new Regex(@"<U(\S+)>");
            var matches = regex.Matches(formattedcontent);
            int currentLocation = 0;

            if (matches.Count > 0)
            {
                foreach (Match match in matches)

                {
                    // Group 1 is the id between "<U" and ">"; for example, "42" from "<U42>".
                    string matchedstring = match.Groups[1].Value;
                    UserModel user =
                        ChannelMembers.Where(x => x.UserId == matchedstring).FirstOrDefault();
                    if (user != null)
                    {
                        string mentionstring = "@" + user.FirstName + " " + user.LastName;

                        // Text between tokens is taken from the formatted string, not from
                        // Content.
                        string presubstr = formattedcontent.Substring(currentLocation, match.Index - currentLocation);
                        if (!string.IsNullOrEmpty(presubstr))
                        {
                            result.Spans.Add(new Span() { Text = presubstr });
                            htmlresult = htmlresult + presubstr;
                        }

                        result.Spans.Add(
                                                new Span()
                                                {
                                                    Text = mentionstring,
                                                    TextColor = user.UserId == HomeUserId ? (Color)Application.Current.Resources["SuccessColor"] :
                                                        Color.Blue
                                                });



                        string color = user.UserId == HomeUserId ? "color:red" : "color:blue";
                        htmlresult = htmlresult +
                            "<span style=\"" + color + "\">" + mentionstring + "</span>";


                        currentLocation = match.Index + match.Length;

                    }
                    else
                    {
                        // An id with no member still consumes its token, so raw ids never reach
                        // the screen; it shows as a blue "@Unknown".
                        string mentionstring = "@Unknown";
                        

                        string presubstr = formattedcontent.Substring(currentLocation, match.Index - currentLocation);
                        if (!string.IsNullOrEmpty(presubstr))
                        {
                            result.Spans.Add(new Span() { Text = presubstr });
                            htmlresult = htmlresult + presubstr;
                        }

                        result.Spans.Add(
                                                new Span()
                                                {
                                                    Text = mentionstring, TextColor = 
                                                    Color.Blue
                                                });

                        string color = "color:blue";
                        htmlresult = htmlresult +
                            "<span style=\"" + color + "\">" + mentionstring + "</span>";


                        currentLocation = match.Index + match.Length;
                    }
                }
                // Text after the last token becomes the final span.
                if (currentLocation < formattedcontent.Length)
                {
                    string postsubstr = formattedcontent.Substring(currentLocation, formattedcontent.Length - currentLocation);
                    if (!string.IsNullOrEmpty(postsubstr))
                    {
                        result.Spans.Add(new Span() { Text = postsubstr });
                        htmlresult = htmlresult + postsubstr;
                    }

                }
                // Reached only when there is at least one token, so the result always holds a
                // mention span.
                return (result, null, htmlresult);
            }

            return (null, content, null);
        }


    }

}
