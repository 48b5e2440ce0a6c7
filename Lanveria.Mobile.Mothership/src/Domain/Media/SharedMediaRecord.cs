/*
 * Row layout of the SQLite table "SharedMedia". It holds the same fields as SharedMedia plus
 * OriginalMessageId, with every property publicly settable and a parameterless constructor so the
 * SQLite library can fill rows.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    [Table("SharedMedia")]
    public class SharedMediaRecord
    {
        public SharedMediaRecord()
        {
        }

        public SharedMediaRecord(int id, string thumbUrl, string contentUrl, string thumbLocalPath, string contentLocalPath, string encryptionKey, string encryptionKeyVersion, string mimeType, string filename, string caption)
        {
            Filename = filename;
            Caption = caption;
            Id = id;
            ThumbUrl = thumbUrl;
            ContentUrl = contentUrl;
            ThumbLocalPath = thumbLocalPath;
            ContentLocalPath = contentLocalPath;
            EncryptionKey = encryptionKey;
            EncryptionKeyVersion = encryptionKeyVersion;
            MimeType = mimeType;
        }

        /// <summary>
        /// Marked AutoIncrement, so SQLite assigns the key on insert rather than using a value
        /// passed in.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public string ThumbUrl { get; set; }
        public string ContentUrl { get; set; }
        public string ThumbLocalPath { get; set; }
        public string ContentLocalPath { get; set; }
        public string EncryptionKey { get; set; }
        public string EncryptionKeyVersion { get; set; }
        /// <summary>
        /// The only column with no SharedMedia counterpart and no constructor parameter; it stays
        /// null unless set directly.
        /// </summary>
        public string OriginalMessageId { get; set; }
        public string MimeType { get; set; }
        public string Filename { get; set; }
        public string Caption { get; set; }
    }
}
