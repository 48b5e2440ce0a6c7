/*
 * Navigation request carrying several media items together as one list of SendMediaDataModel
 * entries.
 */
using Lanveria.Forms.Models.Shared;
using System.Collections.Generic;

namespace Lanveria.Forms.ViewManagement
{
    public class MultiMediaSendNavigationRequest : NavigationRequest
    {
        /// <summary>
        /// Only the property is read-only; the list itself can still be changed through it.
        /// </summary>
        public List<SendMediaDataModel> MeadiaList { get; }

        public MultiMediaSendNavigationRequest(List<SendMediaDataModel> mediaList)
        {
            MeadiaList = mediaList;
        }
    }
}
