/*
 * Turns a raw PubNub channel message into a DecodeResponse that pairs a result code with a
 * DecodedMessage. DecodePubnubMessage skips the user's own messages, unsupported types and
 * channels with no local match. It then decrypts the payload, or decodes it plainly when flagged
 * "false", and stamps the channel name and time token onto it. For ResponseMessage payloads it
 * awaits VerifySignature, which uses the network's public key for server messages or looks up the
 * sending user's key. ExtractMessageId reads a nested message id by reflection, only for logging.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public class ChannelMessageDecoder
    {
        private readonly SecurityContext _securityContext;
        private readonly ChannelDataView _channelDataView;
        private readonly NetworkUserManager _networkUserManager;

        public ChannelMessageDecoder(
            SecurityContext securityContext,
            ChannelDataView channelDataView,
            NetworkUserManager networkUserManager)
        {
            _securityContext = securityContext;
            _channelDataView = channelDataView;
            _networkUserManager = networkUserManager;
        }

        /// <summary>
        /// Returns null only when an exception is thrown before the DecodedMessage exists, for
        /// example while reading the time token. Every other outcome returns a response carrying
        /// whatever fields were filled in by the point it stopped.
        /// </summary>
        public async Task<DecodeResponse> DecodePubnubMessage(PubNubMessage message, bool decodeLocalMessages = false)
        {
            // Declared outside the try so the catch block can still return the partly filled
            // result.
            DecodedMessage decoded = null; 
            try
            {
                decoded = new DecodedMessage(message)
                {
                    TimeToken = message.TimeToken.Value,
                };

                // Messages whose sender id equals the current user are reported as local and not
                // decoded, unless the caller asks for local messages too.
                if (!decodeLocalMessages && message.MessageContent.GetSenderId() == this._securityContext.UserId)
                {
                    decoded.IsLocal = true;
                    return new DecodeResponse(DecodeResults.LocallySentMessage, decoded);
                }

                var messageType = message.MessageContent.GetMessageType();
                if (messageType == null)
                {
                    return new DecodeResponse(DecodeResults.UnsupportedMessageType, decoded);
                }

                decoded.MessageType = messageType;

                var isEncrypted = message.MessageContent.GetIsEncrypted();

                var findLocalChannel = _channelDataView.GetByServerChannelId(message.ServerChannelId);

                LogManager.Debug(
                    $"Received Message of type {messageType.ToString()} with timetoken {decoded.TimeToken} on channel {message.ServerChannelId}, found local matching local channel = {findLocalChannel != null}, is encrypted = {isEncrypted}");

                if (findLocalChannel == null)
                {
                    return new DecodeResponse(DecodeResults.UnknownChannel, decoded);
                }

                decoded.ChannelName = message.ServerChannelId;

                object decodedPayload;

                // A missing flag gives null, and null differs from "false", so it is treated as
                // encrypted. Only a case-insensitive "false" (for example "False") takes the plain
                // path; "true" or null both decrypt.
                if (isEncrypted?.ToLower() != "false")
                {
                    var version = message.MessageContent.GetVersion();

                    var encryptedKey = message.MessageContent.GetPayloadKey();
                    // Two layers: the per-message symmetric key is itself encrypted with the local
                    // channel's key. The decrypted key is wrapped with the message version and
                    // serialized before the payload decoder can use it.
                    var decryptedKey = LanveriaEncryption.Decrypt(encryptedKey, findLocalChannel.EncryptionKey);
                    var jsonEncodedKey = EncryptionKey.FromSymmetricKey(decryptedKey, version).Serialize();
                    decodedPayload = message.MessageContent.DecodeEncryptedMessage(messageType, jsonEncodedKey);

                    // The id is used only in the log line below.
                    var id = ExtractMessageId(decodedPayload);
                    LogManager.Debug($"Decoded message successfully with id {id} of type {decodedPayload?.GetType()} on channel {message?.ServerChannelId}");
                }
                else
                {
                    decodedPayload = message.MessageContent.DecodeMessage(messageType);                    
                }

                if (decodedPayload is ServerResponseMessage serverResponseMessage)
                {
                    serverResponseMessage.NameOfChannelReceivedOn = message.ServerChannelId;
                }

                if (decodedPayload is MessageWithTimeToken mwtt)
                {
                    mwtt.TimeToken = decoded.TimeToken;
                }

                // Payloads that are not ResponseMessage skip verification and count as valid.
                bool isValid = true;
                if (decodedPayload is ResponseMessage responseMessage)
                {
                    isValid = await VerifySignature(responseMessage, findLocalChannel.NetworkId);
                }

                decoded.Content = decodedPayload;

                return isValid
                    ? new DecodeResponse(DecodeResults.Success, decoded)
                    : new DecodeResponse(DecodeResults.FailedSignatureValidation, decoded);
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Warning("Message could not be decoded: " + message.MessageContent);
                if (decoded != null)
                {
                    return new DecodeResponse(DecodeResults.UnsupportedMessageType, decoded);
                }
            }

            return null;
        }

        /// <summary>
        /// Any exception, such as a failed user lookup, yields false, which the caller reports as
        /// FailedSignatureValidation. For a ResponseMessage that is neither a server nor a user
        /// message, publicKey is still null when verification runs.
        /// </summary>
        private async Task<bool> VerifySignature(ResponseMessage decodedMessage, string networkId)
        {
            try
            {
                string senderAlias = null;
                string publicKey = null;

                if (decodedMessage is ServerResponseMessage)
                {
                    publicKey = _securityContext.GetPublicKeyForNetwork(networkId);
                }
                else if (decodedMessage is UserResponseMessage userMessage)
                {
                    var networkUser = await _networkUserManager.GetUserWithServerLookup(networkId, userMessage.UserId);
                    publicKey = networkUser.PublicKey;
                    // The alias appears only in the failure log; server messages log as "server".
                    senderAlias = networkUser.UserId + "_" + networkUser.Handle;
                }

                var isValid = LanveriaRsaEncryption.VerifySignatureUsingPublicKey(
                    publicKey,
                    decodedMessage.SignatureDigest,
                    decodedMessage.SignatureReceived);

                if (!isValid)
                {
                    LogManager.Debug("Signature validation failed for message from " + (senderAlias ?? "server")
                                                                                      + "::digest=" + decodedMessage.SignatureDigest
                                                                                      + "::signatureReceived="
                                                                                      + decodedMessage.SignatureReceived
                                                                                      + "::publickey=" + publicKey
                    );
                }

                return isValid;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Reflection path: reads the payload's Content property, then the MessageId property on
        /// Content's runtime type. It evaluates Content a second time to supply the instance. Any
        /// missing step yields "none"; a null payload throws inside the try and yields null.
        /// </summary>
        private static object ExtractMessageId(object decodedPayload)
        {
            try
            {
                return decodedPayload.GetType()
                            .GetRuntimeProperty("Content")?
                            .GetValue(decodedPayload)?.GetType().GetRuntimeProperty("MessageId")?
                            .GetValue(decodedPayload?.GetType().GetRuntimeProperty("Content")?.GetValue(decodedPayload))
                        ?? "none"
                    ;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Outcome codes for DecodePubnubMessage; the exception path reuses UnsupportedMessageType.
        /// </summary>
        public enum DecodeResults
        {
            Success,
            FailedSignatureValidation,
            UnknownChannel,
            LocallySentMessage,
            UnsupportedMessageType
        }

        /// <summary>
        /// Immutable pair of outcome and the message state reached when decoding stopped.
        /// </summary>
        public class DecodeResponse
        {
            public DecodeResponse(DecodeResults result, DecodedMessage message)
            {
                this.Result = result;
                this.Message = message;
            }

            public DecodeResults Result { get; }
            public DecodedMessage Message { get; }
        }

        /// <summary>
        /// Filled in step by step, so which fields are set depends on the result. For instance,
        /// UnknownChannel carries MessageType and TimeToken but no ChannelName or Content.
        /// </summary>
        public class DecodedMessage
        {
            public DecodedMessage()
            {
            }

            public DecodedMessage(PubNubMessage originalMessage)
            {
                OriginalMessage = originalMessage;
            }

            public PubNubMessage OriginalMessage { get; set; }

            public bool IsLocal { get; set; }

            public Type MessageType { get; set; }

            public object Content { get; set; }

            public long TimeToken { get; set; }

            public string ChannelName { get; set; }

            /// <summary>
            /// Compares the exact recorded type, so a subclass of T1 or T2 does not match.
            /// </summary>
            public bool IsOfType<T1, T2>()
            {
                return MessageType == typeof(T1) || MessageType == typeof(T2);
            }

            public bool IsOfType<T>()
            {
                return MessageType == typeof(T);
            }
        }
    }
}
