/*
 * Names a report file by path, deriving its directory name and extension from that path on every
 * read.
 */
using System.IO;
using Utils;

namespace Data.Reporting
{
    public class ReportInfo
    {
        public ReportInfo(string name, string path)
        {
            this.Name = name;
            this.Path = path;
        }

        public ReportInfo(string path)
        {
            this.Path = path;
            // Name is the file-name part, e.g. path C:\r\out.pdf gives out.pdf.
            this.Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; private set; }
        public string Path { get; private set; }

        private string Directory
        {
            get
            {
                return System.IO.Path.GetDirectoryName(this.Path);
            }
        }

        public string DirectoryName
        {
            get
            {
                // Last folder of the path, e.g. r for that path.
                return new DirectoryInfo(this.Directory).Name;
            }
        }
        public string Extension
        {
            get
            {
                // Includes the dot, e.g. .pdf.
                return System.IO.Path.GetExtension(this.Path);
            }
        }
    }
}
