/*
 * Writes a voicemail recording's data to a file in the target folder and returns the file's full
 * path, or an empty string when there is no content or the copy fails. An existing file at that
 * path is returned without being rewritten.
 */
using System;
using System.IO;
using Common.Resources;
using Data.Fields;
using Data.Files;
using Data.Models;
using Services.Helpers;
using Services.Logger;
using Services.Trace;
using Utils.Streams;

namespace Reports.Utils
{
    public class VoicemailExtractor
    {
        public static string ExtractVoicemail(NodeField recording, string targetPath)
        {
            // The recording must not be null, since HasContent is read before anything else.
            if (!recording.HasContent) return string.Empty;
            var filePath = targetPath;
            var oldApproach = !string.IsNullOrEmpty(recording.Value.Name) && Path.Combine(filePath, recording.Value.Name).Length > 256;
            // Unnamed recordings are called voicemail_{value Id} directly, without passing through
            // PathHelper.GetSafeFileName.
            var fileName = string.IsNullOrEmpty(recording.Value.Name) ? string.Format("voicemail_{0}", recording.Value.Id) : PathHelper.GetSafeFileName(filePath, recording.Value.Name, oldApproach);
            var saved = true;
            var finalPath = Path.Combine(filePath, fileName);
            // This method has no try block, so a failure while creating the folder reaches the
            // caller.
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
            if (!File.Exists(finalPath))
                saved = SaveFile(recording.Value, finalPath);
            return saved ? finalPath : string.Empty;
        }

        /// <summary>
        /// Rewinds the recording's Data stream and copies it in 64 KiB chunks until Read returns 0.
        /// A null recording or Data returns false without creating a file, and any exception is
        /// traced, logged and also returns false.
        /// </summary>
        private static bool SaveFile(Node recording, string path)
        {
            var result = false;
            try
            {
                if (recording != null && recording.Data != null)
                {
                    var buffer = new byte[0x10000];
                    recording.Data.Seek(0, SeekOrigin.Begin);
                    using (var fileStream = File.OpenWrite(path))
                    {
                        int nbytes;
                        do
                        {
                            nbytes = recording.Data.Read(buffer, 0, buffer.Length);
                            if (nbytes > 0)
                                fileStream.Write(buffer, 0, nbytes);
                        } while (nbytes > 0);

                        fileStream.Flush();
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, ex.Message);

                ServiceLog.Error(ex);
            }
            return result;
        }
    }
}
