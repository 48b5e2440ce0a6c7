using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    /// <summary>
    /// Represents a supertype/subtype MIME type for a media item
    /// </summary>
    public class MimeType
    {
        public MimeType(string mimeString, params string[] extensions)
        {
            MimeString = mimeString;
            SuperType = mimeString.Split('/')[0];
            SubType = mimeString.Split('/')[1];
            Extensions = extensions.ToList();
        }

        public string SuperType { get; }
        public string SubType { get; }
        public string MimeString { get; }
        public List<string> Extensions { get; }

        public bool IsImage()
        {
            return SuperType.ToLower() == "image";
        }
        public bool IsPDF()
        {
            return SubType.ToLower() == "pdf";
        }
        public bool IsText()
        {
            return SuperType.ToLower() == "text";
        }
    }

    /// <summary>
    /// Helper class for working with MIME types.
    /// </summary>
    public static class Mime
    {
        /// <summary>
        /// A collection of MimeTypes that are supported for identification
        /// </summary>
        public static List<MimeType> Types { get; }

        private static Dictionary<string, string> UtiToMime = new Dictionary<string, string>
        {
            {"com.adobe.pdf","application/pdf" },
            {"public.jpeg","image/jpeg" },
            {"public.png","image/png" },
            {"com.compuserve.gif","image/gif" },
        };

        static Mime()
        {
            Types = new List<MimeType>
            {
                new MimeType("text/plain",".txt"),
                new MimeType("text/html",".html", ".htm"),
                new MimeType("text/css",".css"),
                
                new MimeType("image/jpeg",".jpg", ".jpeg"),
                new MimeType("image/png",".png"),
                new MimeType("image/gif",".gif"),
                new MimeType("image/bmp",".bmp"),
                new MimeType("image/webp",".webp"),
                
                new MimeType("audio/midi",".midi"),
                new MimeType("audio/mpeg",".mpeg"),
                new MimeType("audio/webm",".webm"),
                new MimeType("audio/ogg",".oga"),
                new MimeType("audio/wav",".wav"),
                
                new MimeType("video/x-msvideo",".avi"),
                new MimeType("video/webm",".webm"),
                new MimeType("video/ogg",".ogv"),
                
                new MimeType("application/pdf",".pdf"),

                new MimeType("text/strings",".txt"),
            };
        }

        /// <summary>
        /// Gets a MimeType instance from a supplied mime string
        /// 
        /// eg image/png
        /// 
        /// </summary>
        /// <param name="mimestring">mime string to search for, for example image/png</param>
        /// <returns>MimeType instance or null if none are found</returns>
        public static MimeType FromMimeString(string mimestring)
        {
            return Mime.Types.FirstOrDefault(n => n.MimeString == mimestring);
        }

        /// <summary>
        /// Gets a MimeType instance given a file extension
        /// 
        /// eg .png
        /// 
        /// </summary>
        /// <param name="extension">Filenames extension including the period (e.g. .png)</param>
        /// <returns>MimeType instance or null if none are found</returns>
        public static MimeType FromExtension(string extension)
        {
            return Mime.Types.FirstOrDefault(n => n.Extensions.Contains(extension.ToLower()));
        }

        /// <summary>
        /// Gets a MimeType instance from the supplied filename extension
        /// 
        /// eg filename.png
        /// 
        /// </summary>
        /// <param name="filename">the filename to match against</param>
        /// <returns>the MimeType which matches this filenames extension, or null if none match. If the filename has no extension, returns text/plain </returns>
        public static MimeType FromFileName(string filename)
        {
            if (!string.IsNullOrEmpty(filename) && filename.Contains("."))
            {
                return FromExtension(global::System.IO.Path.GetExtension(filename));
            }
            else
            {
                return Types.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets a MimeType instance from the supplied File types UTI (Uniform Type Identifier)
        /// 
        /// eg public.png
        /// 
        /// </summary>
        /// <param name="uti"></param>
        /// <returns>MimeType instance or null if none are found</returns>
        public static MimeType FromUti(string uti)
        {
            if (UtiToMime.ContainsKey(uti.ToLower()))
            {
                return Types.FirstOrDefault(n => n.MimeString == UtiToMime[uti.ToLower()]);
            }
            return null;
        }

        public static MimeType Png()
        {
            return Types.FirstOrDefault(n => n.MimeString == "image/png");
        }
    }
}
