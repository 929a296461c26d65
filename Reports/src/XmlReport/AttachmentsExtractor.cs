/*
 * Writes a message's attachments to disk when the extractor is constructed. The constructor
 * creates the target folder and, if there are any attachments, a per-message subfolder, then
 * copies each attachment's payload into a file there. A file is named from the attachment's
 * filename with "?" replaced, or gets a numbered, resource-based name when the attachment has
 * none. A failure on one attachment is logged and the loop moves on to the next. ExtractedPath
 * reports the subfolder afterwards, and a private helper re-encodes an image into a stream through
 * a 24-bit RGB bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Zalvetor.Common.Services.Common;
using Common.Resources;
using Data.Models;
using Services.Helpers;
using Services.Logger;
using Utils.Streams;

namespace Reports.XmlReport
{
    class AttachmentsExtractor
    {
        private readonly string _targetPath;
        private readonly string _attachmentsPath;
        private readonly int _id;

        public AttachmentsExtractor(IEnumerable<Attachment> attachments, string targetPath, int id)
        {
            _targetPath = targetPath;

            if (!Directory.Exists(_targetPath))
            {
                Directory.CreateDirectory(_targetPath);
            }

            _id = id;

            // For id 7 the subfolder is "message_7_attachments" directly under _targetPath.
            _attachmentsPath = Path.Combine(_targetPath, string.Format("message_{0}_attachments", _id));

            // The subfolder is created only when the sequence has items, but ExtractedPath still
            // returns its path when it was never created.
            if (attachments.Any())
            {
                if (!Directory.Exists(_attachmentsPath))
                {
                    Directory.CreateDirectory(_attachmentsPath);
                }

                // Only attachments saved without a filename use this counter, so they become
                // "<resource text>_1", "<resource text>_2" and so on; skipped attachments don't
                // take a number.
                int index = 0;

                foreach (Attachment attach in attachments)
                {
                    // An attachment with no data or no source is skipped, and no file is created
                    // for it.
                    if (attach.Data != null && attach.Data.Source != null)
                    {
                        if (attach.Filename.HasContent)
                        {
                            attach.Filename.Value = attach.Filename.Value.Replace("?", "_");
                        }

                        // The length test runs on the name after "?" has been replaced, and the
                        // flag is handed to PathHelper.GetSafeFileName.
                        bool isLongPath = attach.Filename.HasContent
                                          && (Path.Combine(_attachmentsPath, attach.Filename.Value).Length > 256);

                        string attachName = attach.Filename.HasContent
                                                ? PathHelper.GetSafeFileName(_attachmentsPath, attach.Filename.Value, isLongPath)
                                                : string.Format("{0}_{1}",
                                                                ResourceService.GetString("MailMessageAttachment"),
                                                                ++index);

                        string filePath = Path.Combine(_attachmentsPath, attachName);

                        try
                        {
                            // FileMode.Create truncates any existing file before the new payload
                            // is written.
                            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                            {
                                // The type is picked from the name, and the extension must occur
                                // past position 0. ".jpg" is tested before ".png" and ".bmp", so
                                // "a.jpg.png" gives Jpeg and a bare ".png" gives null.
                                ImageFormat fmt =
                                    attachName.IndexOf(".jpg", StringComparison.OrdinalIgnoreCase) > 0
                                        ? ImageFormat.Jpeg
                                        : attachName.IndexOf(".png", StringComparison.OrdinalIgnoreCase) > 0
                                              ? ImageFormat.Png
                                              : attachName.IndexOf(".bmp", StringComparison.OrdinalIgnoreCase) > 0
                                                    ? ImageFormat.Bmp
                                                    : null;

                                if (fmt != null)
                                {
                                    try
                                    {
                                        // When LengthMB is not above zero nothing is copied, but
                                        // FileMode.Create has already left an empty file.
                                        if (attach.Data.Source.LengthMB > 0)
                                        {
                                            attach.Data.Source.CopyToStream(fs);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Copy errors for image files are logged here with the
                                        // filename. For other files they reach the outer catch,
                                        // which logs only the exception. Either way the loop
                                        // continues with the next attachment.
                                        ServiceLog.Error("Failed to save file: {0}, Error:{1}", attach.Filename, ex);
                                    }
                                }
                                else
                                {
                                    if (attach.Data.Source.LengthMB > 0)
                                    {
                                        attach.Data.Source.CopyToStream(fs);
                                    }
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
        }

        /// <summary>
        /// Draws the image at its own size onto a new 24bpp RGB bitmap, then encodes it into a
        /// memory stream with the encoder Report.GetImageEncoder returns for format. It copies that
        /// stream into fs and returns true; exceptions are not caught here.
        /// </summary>
        private static bool SaveImageAs24BitGrayscale(Image saveImage, ImageFormat format, FileStream fs)
        {
            using (Bitmap bmp = new Bitmap(saveImage.Width, saveImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.DrawImageUnscaledAndClipped(saveImage, new Rectangle(Point.Empty, saveImage.Size));
                }

                var imageEncoder = ReportBase.Report.GetImageEncoder(format);
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, imageEncoder, null);
                    ms.CopyToStream(fs);
                }
            }

            return true;
        }

        public string ExtractedPath
        {
            get
            {
                try
                {
                    // When _targetPath is absolute, _attachmentsPath is too, so Path.Combine
                    // returns it unchanged; any exception yields an empty string instead.
                    return Path.Combine(_targetPath, _attachmentsPath);
                }
                catch (Exception)
                {
                }

                return string.Empty;
            }
        }
    }
}
