/*
 * Turns a body that opens with a mention tag of the form [@x||y] into text starting with @y, and
 * returns any other body unchanged; whether FormattedContent is empty does not change the result,
 * as both branches do the same.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelTextMessageContentProcessor
    {
        public static string GetProcessedContent(string Content,string FormattedContent)
        {

            try
            {
                if (Content == null)
                    return null;

                if (string.IsNullOrEmpty(FormattedContent) == false)
                {
                    if (Content.StartsWith("[@"))
                    {
                        // For "[@u1||Ann] hi", IndexOf gives 9, the tag is "u1||Ann", the text
                        // after the bracket is " hi", and the result is "@Ann  hi" with that
                        // leading space kept.
                        var ContentUserDisplay = Content.Substring(2, Content.IndexOf("]") - 2);
                        var ContentUserDispalyData = ContentUserDisplay.Split(new string[] { "||" }, StringSplitOptions.None);
                        // A tag without exactly one || is left as written.
                        if(ContentUserDispalyData.Length==2)
                        {
                            var ContactMessage = Content.Substring(ContentUserDisplay.Length + 3);
                            return  "@" + ContentUserDispalyData[1] + " " + ContactMessage;
                        }
                        
                      
                    }
                }
                else
                {
                    if (Content.StartsWith("[@"))
                    {
                        var ContentUserDisplay = Content.Substring(2, Content.IndexOf("]") - 2);
                        var ContentUserDispalyData = ContentUserDisplay.Split(new string[] { "||" }, StringSplitOptions.None);
                        if (ContentUserDispalyData.Length == 2)
                        {
                            var ContactMessage = Content.Substring(ContentUserDisplay.Length + 3);
                            return "@" + ContentUserDispalyData[1] + " " + ContactMessage;
                        }

                  
                    }
                }
            }
            catch (Exception ex)
            {

                // A body starting [@ with no ] makes Substring throw; that is logged and the body
                // is returned unchanged.
                LogManager.Error(ex.Message, ex);
            }
         
            return Content;
        }
    }
}
