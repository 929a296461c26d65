/*
 * Writes an email's attachments to disk as soon as the extractor is constructed, into a
 * "message_{id}_attachments" folder inside the target path, and exposes that folder through
 * ExtractedPath. Each attachment is written on its own, so a failure is logged and the loop goes
 * on to the next one.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using Common.Resources;

using Utils.Streams;
using Data.Models;
using Data.Store;
using Services.Helpers;
using Services.Logger;

namespace Reports.Utils {
	public class MessageAttachmentsExtractor {
        private readonly string _targetPath;
        private readonly string _attachmentsPath;
        private readonly int    _id;
		public MessageAttachmentsExtractor(MailMessage email, string targetPath, int id)
		{
			_targetPath = targetPath;
			if(!Directory.Exists(_targetPath))
			    Directory.CreateDirectory(_targetPath);

            _id = id;
			_attachmentsPath = Path.Combine(_targetPath, string.Format("message_{0}_attachments", _id));
			// The attachments folder is created only when the message has at least one attachment.
			if (email.Attachments.Any())
			{
				if (!Directory.Exists(_attachmentsPath))
					Directory.CreateDirectory(_attachmentsPath);
				int attachmentCount = 0;
			    foreach (var attachment in email.Attachments)
			    {
			        // Attachments without data are skipped and do not use up a fallback number.
			        if (attachment.Data == null || attachment.Data.Source == null) continue;
                    // A combined path longer than 256 characters switches
                    // PathHelper.GetSafeFileName to its other naming mode.
                    var oldApproach = attachment.Filename.HasContent && Path.Combine(_attachmentsPath, attachment.Filename.Value).Length > 256;
					// Unnamed attachments are numbered from 1 in order, as "{localized label}_1",
					// "{localized label}_2", and so on.
					var fileName = attachment.Filename.HasContent ? PathHelper.GetSafeFileName(_attachmentsPath, attachment.Filename.Value,oldApproach) : string.Format("{0}_{1}",  ResourceService.GetString("MailMessageAttachment"), ++attachmentCount);
                    var finalPath = Path.Combine(_attachmentsPath, fileName);
                    try
                    {
                        // File.Create truncates an existing file, so no old trailing
                        // bytes remain.
                        using (var stream = File.Create(finalPath))
                        {
                            // The extension test uses IndexOf > 0, so the extension may appear
                            // anywhere after the first character, as in "a.jpg.txt". The format
                            // value is only compared with null.
                            var imageFormat =
                                fileName.IndexOf(@".jpg", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Jpeg :
                                fileName.IndexOf(@".png", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Png :
                                fileName.IndexOf(@".bmp", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Bmp :
                                             null;

                            // For image names a copy error is logged with the file name and the
                            // created file is kept; for other names the error reaches the outer
                            // catch.
                            if (imageFormat != null)
                            {
                                try
                                {
                                    if (attachment.Data.Source.LengthMB > 0)
                                        attachment.Data.Source.CopyToStream(stream);
                                }
                                catch (Exception ex)
                                {
                                    ServiceLog.Error("Failed to save Message file: {0}, Error:{1}", attachment.Filename, ex);
                                }
                            }
                            else
                            {
                                // A source whose LengthMB is 0 leaves an empty file behind.
                                if (attachment.Data.Source.LengthMB > 0)
                                    attachment.Data.Source.CopyToStream(stream);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceLog.Error(ex);
                    }
			    }
			}
		}

		/// <summary>
		/// Because _attachmentsPath already starts with _targetPath, Path.Combine returns
		/// _attachmentsPath itself when _targetPath is rooted. Any exception yields an empty
		/// string.
		/// </summary>
		public string ExtractedPath
		{
			get { try
			          	{
			          		return Path.Combine(_targetPath, _attachmentsPath);
			          	}
			          	catch (Exception)
			          	{
			          		return string.Empty;
			          	}
			}
		}
	}
}
