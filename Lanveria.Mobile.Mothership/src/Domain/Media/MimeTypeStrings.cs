/*
 * MIME type strings declared as consts, which compile into callers, so changing one means
 * rebuilding them.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public static class MimeTypeStrings
    {
        public const string Pdf = "application/pdf";
        public const string Png = "image/png";
        public const string Txt = "text/strings";
    }
}
