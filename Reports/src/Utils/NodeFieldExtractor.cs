/*
 * Saves the file held by a NodeField under path[/internalPath]/file_{id} while the object is
 * constructed, and exposes its location relative to path through Link. If content or path is
 * missing, nothing is done and Link is empty. If the content has no value, no source or zero size,
 * the target folder is still created but no file is written, and Link is empty.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Common.Resources;
using Data.Fields;
using Data.Files;
using Services.Helpers;
using Services.Logger;
using Services.Trace;
using Utils.Streams;

namespace Reports.Utils {
	public class NodeFieldExtractor {
        private readonly string _targetPath;
        private readonly string _relativePath;
		private readonly string _nodePath;
		private readonly string _fileName;
        private readonly int _id;
        public NodeFieldExtractor(NodeField content,string path, int id, string internalPath = null)
		{
			if (content == null) return;
			if (string.IsNullOrEmpty(path)) return;
			_id = id;
            if (!string.IsNullOrEmpty(internalPath))
		    {
                _targetPath = Path.Combine(path, internalPath);
                // The relative path mirrors the on-disk layout below path.
                _relativePath = Path.Combine(internalPath, string.Format(@"file_{0}", _id));
		    }
		    else
		    {
                _targetPath = path;
                _relativePath = string.Format(@"file_{0}", _id);
		    }
            if (!Directory.Exists(_targetPath))
                Directory.CreateDirectory(_targetPath);
            _nodePath = Path.Combine(_targetPath, string.Format(@"file_{0}", _id));
			if (content.Value != null && content.Source != null && content.Value.Size > 0)
			{
				if (!Directory.Exists(_nodePath))
					Directory.CreateDirectory(_nodePath);
			    // A full path over 256 characters selects PathHelper.GetSafeFileName's other
			    // naming mode; content without a name is called file{id}.
			    var filePath = !string.IsNullOrEmpty(content.Value.Name) ? Path.Combine(_nodePath, content.Value.Name) : null;
                var oldApproach = filePath != null && filePath.Length > 256;
			    var name = string.Format("file{0}", _id);
                _fileName = !string.IsNullOrEmpty(content.Value.Name) ?  PathHelper.GetSafeFileName(_nodePath, content.Value.Name, oldApproach) : PathHelper.GetSafeFileName(_nodePath, name, name.Length > 256);
                // A failed write clears the name, so Link returns an empty string.
                if (!CreateFile(content))
                    _fileName = "";
			}
		}

		/// <summary>
		/// Example: internalPath "media", id 3 and name "a.png" give media\file_3\a.png.
		/// </summary>
		public string Link
		{
			get { return !string.IsNullOrEmpty(_fileName) ? Path.Combine(_relativePath, _fileName) : ""; }
		}

		/// <summary>
		/// Returns true once the file was opened and the copy attempted, even after a logged image
		/// copy error. It returns false only when opening the file or a non-image copy throws.
		/// </summary>
		private bool CreateFile(NodeField nodeField)
		{
		    try
			{
			    string filePath = Path.Combine(_nodePath, _fileName);
				using (var stream = File.OpenWrite(filePath))
				{
					// Same extension test as the message extractor, with GIF added; the format
					// only decides whether copy errors are caught here.
					var imageFormat = 
						_fileName.IndexOf(@".jpg", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Jpeg :
						_fileName.IndexOf(@".png", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Png :
						_fileName.IndexOf(@".bmp", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Bmp :
						_fileName.IndexOf(@".gif", StringComparison.OrdinalIgnoreCase) > 0 ? ImageFormat.Gif : null;

					if (imageFormat != null)
						try
						{
                            if (nodeField.Source.LengthMB > 0)
                                nodeField.Source.CopyToStream(stream);
						}
                        catch (Exception ex)
						{
                            ServiceLog.Error("Failed to save file: {0}, Error:{1}", _fileName, ex);
						}
					else
                        if (nodeField.Source.LengthMB > 0)
                            nodeField.Source.CopyToStream(stream);
				}
			    return true;
			}
			catch (Exception ex)
			{
			    ServiceLog.Error(ex);
			    return false;
			}
		}
	}
}
