/*
 * Wraps one channel media message and fetches its shared media, thumbnail and full image through
 * the channel manager. Every access goes through SharedMedia(), so the lookup is cached once the
 * media reports it is uploaded. Bytes are delivered through callbacks rather than returned. When
 * there is nothing to load, the callback still runs: with null for the thumbnail and an empty
 * array for the image.
 */
using System;
using System.Threading;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Forms.Helpers
{
    public class ChannelMediaMessageHelper
    {
        readonly ChannelManager _channelManager;
        readonly ChannelMediaMessage _message;
        SharedMedia _sharedMedia;

        /// <summary>
        /// Fetched from the channel manager on first use and then cached. A null result, or media
        /// still on its way to the file store, is not cached, so later calls ask again.
        /// </summary>
        public SharedMedia SharedMedia()
        {
            return _sharedMedia != null && _sharedMedia.IsUploaded ? _sharedMedia : (_sharedMedia = _channelManager.GetSharedMedia(_message.SharedMediaId));
        }

        /// <summary>
        /// Exceptions thrown while starting the thumbnail request are logged, not rethrown, and in
        /// that case the callback is never called.
        /// </summary>
        public void LoadThumbContent(Action<byte[]> callback, CancellationToken cancellationToken)
        {
            try 
            {
                if (SharedMedia()?.HasThumbContent ?? false)
                {
                    // This is a second SharedMedia() call, which queries the manager again if the
                    // media was not yet uploaded at the first call.
                    _channelManager.RetrieveUnencryptedThumbnail(SharedMedia().Id, bytes => { callback(bytes);
                        return;
                    }, cancellationToken);
                }

                else callback(null);
            } catch (Exception ex) { LogManager.Error(ex.Message,ex); }
        }

        public int SharedMediaId => _message.SharedMediaId;

        /// <summary>
        /// Falls back to image/png when no shared media is found.
        /// </summary>
        public string MimeType => SharedMedia()?.MimeType ?? "image/png";

        public string Filename => _message.Filename;

        public string Caption => _message.Caption;

        public ChannelMediaMessageHelper(ChannelManager channelManager, ChannelMediaMessage message)
        {
            _channelManager = channelManager;
            _message = message;

        }

        public void GetMediaContent(Action<byte[]> callback)
        {
            if (SharedMedia() != null)
            {
                _channelManager.RetrieveUnencryptedImage(SharedMedia().Id, callback);
            }
            else
            {
                callback(new byte[0]);
            }
        }
    }
}
