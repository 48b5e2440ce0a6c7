/*
 * Has the device process open a PDF sent to a public group, then checks JavaEngine's recorded
 * calls. The calls must show that the PDF view was created and given exactly the bytes that were
 * sent. The test uses LogIn, Until and _phone from the DeviceTests class.
 */
using System;
using System.Linq;
using System.Text;
using Java.Interop;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Media;
using Xunit;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace Lanveria.Tests
{
    /// <summary>A PDF in a chat opens in Lanveria.Droid's PDF renderer on the device.</summary>
    public partial class DeviceTests
    {
        [Fact]
        public void PdfMessageTappedInTheChatOpensItsBytesInThePdfRenderer()
        {
            LogIn();
            Until("Hospital notices");
            var channel = Ioc.Get<PublicGroupChannelRepository>().Get("net-general", "Hospital notices");
            var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 discharge letter %%EOF");
            // Waited on so the message is stored before the chat is opened.
            Ioc.Get<ChannelManager>().SendMediaMessage(channel.Id, pdf, null, "letter.pdf", "Letter", new MimeType("application/pdf", "pdf")).Wait();
            _phone.Run("tap Hospital notices");
            Until("letter.pdf");
            _phone.Run("tap letter.pdf");

            Until("== ImageDisplayView");
            Assert.Contains("com/lormevik/reader/PDFGLLayoutView.<init>.(Landroid/content/Context;)V (new)", JavaEngine.Calls);
            // the bytes arrive from the file store after the page is shown
            var open = $"com/lormevik/pdf/Document.OpenMem.([BLjava/lang/String;)I {Convert.ToBase64String(pdf)}  (virtual)";
            // Polls through up to 20 half-second waits. The expected call line carries the bytes
            // in Base64, so a match shows the renderer received exactly the bytes that were sent.
            for (var i = 0; i < 20 && !JavaEngine.Calls.Contains(open); i++)
            {
                _phone.Run("wait 0.5");
            }
            Assert.Contains(open, JavaEngine.Calls);
        }
    }
}
