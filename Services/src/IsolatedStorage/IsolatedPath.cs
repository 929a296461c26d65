using System;

namespace Services.IsolatedStorage
{
    /// <summary>
    /// A folder or file path handed out by IsolatedStorageService. Two instances for the same path
    /// are equal, so a path made again finds the streams already registered for it.
    /// </summary>
    public class IsolatedPath
    {
        public IsolatedPath(String path)
        {
            Path = path;
        }

        public String Path { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as IsolatedPath;
            return other != null && String.Equals(other.Path, Path, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Path == null ? 0 : Path.GetHashCode();
        }

        public override String ToString()
        {
            return Path;
        }
    }
}
