/*
 * Saves one attachment's data into a folder and returns the file's full path, or an empty string
 * when there is no content or saving fails. A file already present at the chosen path is reused
 * without being rewritten.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Common.Resources;

using Utils.Streams;

using Data.Models;
using Services.Helpers;
using Services.Logger;
using Services.Trace;

namespace Reports.Utils {
	public class SingleAttachmentExtractor {
		public static string Extract(Attachment attachment, string filePath, string nullName = null)
		{
            try 
            {
                if (!attachment.HasContent) return string.Empty;
                var oldApproach = attachment.Filename.HasContent && Path.Combine(filePath, attachment.Filename.Value).Length > 256;
                // Without a filename, nullName goes through PathHelper.GetSafeFileName, and
                // attachment_{Id} is used only if that call returns null.
                var fileName = string.IsNullOrEmpty(attachment.Filename.Value) ? PathHelper.GetSafeFileName(filePath, nullName, false) ?? string.Format("attachment_{0}", attachment.Id) : PathHelper.GetSafeFileName(filePath, attachment.Filename.Value, oldApproach);
				var saved = true;
			    var finalPath = Path.Combine(filePath, fileName);
                if (!Directory.Exists(filePath))
                    Directory.CreateDirectory(filePath);
				// An existing file counts as saved, so repeated calls return the same path without
				// copying again.
				if (!File.Exists(finalPath))
					saved = SaveAttachment(attachment, finalPath);
				return saved ? finalPath : string.Empty;
			}
			catch (Exception ex)
			{
				ServiceLog.Error(string.Format("SingleAttachmentExtractor.Extract() : {0}", ex.StackTrace));
				return string.Empty;
			}
		}

		/// <summary>
		/// Rewinds the source and copies it in 64 KiB chunks until Read returns 0. It returns false
		/// without creating a file when data or source is missing, and returns false after logging
		/// when anything throws.
		/// </summary>
		static bool SaveAttachment(Attachment attachment, string path)
		{
		    var result = false;
			try
			{
			    if (attachment != null && attachment.Data != null && attachment.Data.Source != null)
			    {
			        var buffer = new byte[0x10000];
                    attachment.Data.Source.Seek(0, SeekOrigin.Begin);
                    using (var fileStream = File.OpenWrite(path))
                    {
                        int nbytes;
                        do
                        {
                            nbytes = attachment.Data.Source.Read(buffer, 0, buffer.Length);
                            if (nbytes>0)
                                fileStream.Write(buffer, 0, nbytes);
                        }
                        while (nbytes>0);

                        fileStream.Flush();
                        result = true;
                    }
			    }
			}
			catch (Exception ex)
			{
                TraceService.Trace(TraceLevel.Error,ex.Message);
                ServiceLog.Error(string.Format("SingleAttachmentExtractor.SaveAttachment() : {0}", ex.StackTrace));
			}
		    return result;
		}
	}
}
