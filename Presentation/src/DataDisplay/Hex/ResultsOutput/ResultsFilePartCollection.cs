/*
 * Holds result file parts and converts them to and from one ", "-separated string. The string
 * constructor splits on that exact separator and adds one part per piece. ToString joins the part
 * names back with the same separator. It cuts each name to 256 characters first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    class ResultsFilePartCollection : CollectionBase, IEnumerable<ResultsFilePart>
    {
        private const string SEPERATOR = ", ";

        public ResultsFilePartCollection() { }

        public ResultsFilePartCollection(string filePartsString)
        {
            // A null or empty string gives an empty collection rather than one part with an empty
            // name.
            if (!string.IsNullOrEmpty(filePartsString))
            {
                string[] parts = filePartsString.Split(new string[] { ResultsFilePartCollection.SEPERATOR }, StringSplitOptions.None);
                foreach (string part in parts)
                {
                    Add(new ResultsFilePart(part));
                }
            }
        }

        public ResultsFilePartCollection(IEnumerable<ResultsFilePart> fileParts)
        {
            foreach (ResultsFilePart fileItem in fileParts)
            {
                InnerList.Add(fileItem);
            }
        }

        public void Add(ResultsFilePart filePart)
        {
            InnerList.Add(filePart);
        }

        public void Remove(ResultsFilePart filePart)
        {
            InnerList.Remove(filePart);
        }

        /// <summary>
        /// Hides the non-generic enumerator so that foreach, including the one in ToString, gets
        /// typed parts.
        /// </summary>
        public new IEnumerator<ResultsFilePart> GetEnumerator()
        {
            foreach (ResultsFilePart filePart in InnerList)
            {
                yield return filePart;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (ResultsFilePart fileItem in this)
            {
                const int MAX_LEN_NAME = 256;
                var filePathName = (fileItem.Name ?? string.Empty);
                // A 300-character name becomes its first 256 characters, and shorter names are
                // kept whole.
                var charLimit = filePathName.Length > MAX_LEN_NAME ? MAX_LEN_NAME : (filePathName.Length > 0 ? filePathName.Length : 0);
                sb.AppendFormat("{0}{1}", filePathName.Substring(0, charLimit), ResultsFilePartCollection.SEPERATOR);
            }
            // Drops the trailing separator, whose two characters match the 2 removed here. An
            // empty collection yields an empty string.
            return sb.ToString(0, Math.Max(sb.Length - 2, 0));
        }
    }
}
