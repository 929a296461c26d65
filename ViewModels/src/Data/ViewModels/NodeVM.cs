/*
 * Presents a file system node for display: it picks a 16-pixel icon from the node's type, deletion
 * state and size, and builds its titles and subtitle. Title and ShortTitle both go through
 * GetTitle and differ only in the length limit, while Subtitle goes through GetSubtitle. Both
 * helpers are static, so callers can use them without creating an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Data.Files;
using Common.Resources;

namespace Data.ViewModels
{
	[global::ViewModels.ViewModel(typeof(Node))]
	public class NodeVM : global::ViewModels.AbstractViewModel<Node>
	{
		/// <summary>
		/// A static readonly field, so the resource is looked up once per application domain rather
		/// than on each read.
		/// </summary>
		static readonly string NODE_PLURAL_NAME = ResourceService.GetString("DataFilesNodePlural");

		public NodeVM(Node content) : base(content) { }

		public override Bitmap Icon
		{
			get
			{
				if (Content.Type == NodeType.Directory)
				{
					if (Content.Deleted == DeletedState.Deleted)
						return global::ViewModels.Resources.Icons.folder_delete_16;
					return global::ViewModels.Resources.Icons.folder_16;
				}
				else if (Content.Type == NodeType.File)
				{
					// The size check comes before the deleted check, so a deleted empty file gets
					// the no-data delete icon, not the plain delete icon.
					if (Content.Size == 0)
					{
						if (Content.Deleted == DeletedState.Deleted)
							return global::ViewModels.Resources.Icons.file_nodata_delete_16;
						return global::ViewModels.Resources.Icons.file_nodata_16;
					}

					if (Content.Deleted == DeletedState.Deleted)
						return global::ViewModels.Resources.Icons.file_delete_16;
					return global::ViewModels.Resources.Icons.file_16;
				}

				// Nodes of any other type get no icon.
				return null;
			}
		}

		public override Bitmap ClassIcon { get { return global::ViewModels.Resources.Icons.filesystem_32; } }

		public override string PluralName
		{
			get { return NODE_PLURAL_NAME; }
		}

		public override string Title
		{
			// A negative limit turns shortening off in GetTitle, so the whole path is kept.
			get { return GetTitle(Content, -1); }
		}

		public override string ShortTitle
		{
			get { return GetTitle(Content, 30); }
		}

		public override string Subtitle
		{
			get { return GetSubtitle(Content); }
		}

		public static string GetTitle(Node node, int maxLen)
		{
			string name = node.Name;
			StringBuilder builder = new StringBuilder();
			string[] parts = node.AbsolutePath.Split(new char[] {'/','\\'}, StringSplitOptions.RemoveEmptyEntries);
			// A root or unnamed node with no path segments shows only the localized unnamed label
			// in parentheses.
			if (parts.Length == 0 && string.IsNullOrEmpty(name))
			{
				builder.AppendFormat("({0})", ResourceService.GetString("ViewModelsNodeVMUnnamed"));
			}
			else
			{
				List<string> procParts = new List<string>();
				int len = name.Length + 1;
				// The last path segment is skipped because the node's Name is appended at the end.
				// Ancestors are kept from the root down until the running length, seeded with the
				// name plus a slash, passes maxLen, where "..." replaces the rest. For example,
				// with a limit of 30, "/home/user/documents/report.txt" gives 11, then 16, 21 and
				// 31, so the result is "/home/user/.../report.txt".
				foreach (string part in parts.Take(parts.Length - 1))
				{
					len += part.Length + 1;
					if (len > maxLen && maxLen >= 0)
					{
						procParts.Add("...");
						break;
					}
					procParts.Add(part);
				}
				procParts.Add(name);
				builder.Append("/" + string.Join("/", procParts.ToArray()));
			}
			return builder.ToString();
		}

		public static string GetSubtitle(Node node)
		{
			StringBuilder builder = new StringBuilder();
			// Any node that is not a file is counted as a directory by its number of children.
			if (node.Type == NodeType.File)
			{
				builder.AppendFormat("{0} {1}", node.Size, node.Size == 1 ? ResourceService.GetString("GlobalByte") : ResourceService.GetString("GlobalBytes"));
			}
			else
			{
				//Directory
				builder.AppendFormat("{0} {1}", node.Children.Count, node.Children.Count == 1 ? ResourceService.GetString("DataFilesNodeSingular") : ResourceService.GetString("DataFilesNodePlural"));
			}
			if (node.FileSystem != null)
			{
				builder.AppendFormat(" ({0})", node.FileSystem.Name);
			}

			return builder.ToString();
		}
	}
}
