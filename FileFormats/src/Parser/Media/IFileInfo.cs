/*
 * Exposes a file's name, length, full path, existence and last access time, all read-only.
 */
using System;

namespace Parser.Media
{
	public interface IFileInfo
	{
		string Name { get; }
		long Length { get; }
		bool Exists { get; }
		string FullName { get; }
		DateTime LastAccessTime { get; }
	}
}
