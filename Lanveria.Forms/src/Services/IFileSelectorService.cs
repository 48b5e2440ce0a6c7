/*
 * Opens a picker for device files and writes byte data to disk with a MIME type, reporting success
 * as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Media;

namespace Lanveria.Forms.Services
{
    public interface IFileSelectorService
    {
        Task<List<FileSelectorResult>> OpenFilePicker();
        Task<bool> SaveFileToDisk(byte[] filedata, string destinationfilename, MimeType mimeType ,string filename);
       
    }
}
