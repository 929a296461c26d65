/*
 * Typed collection of file parts that converts to and from a ", "-separated string of their names.
 * The string constructor splits such a string into parts with zero offsets, and ToString joins the
 * names back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal class ResultsFilePartCollection : CollectionBase, IEnumerable<ResultsFilePart>
    {
        /// <summary>
        /// Two characters long; ToString's final trim of two characters depends on this length.
        /// </summary>
        private const string SEPERATOR = @", ";

        public ResultsFilePartCollection()
        {
        }

        /// <summary>
        /// Null or empty input gives an empty collection; "a, b" gives the parts "a" and "b".
        /// </summary>
        public ResultsFilePartCollection(string filePartsString)
        {
            if (!string.IsNullOrEmpty(filePartsString))
            {
                foreach (var s in filePartsString.Split(new[] { SEPERATOR }, StringSplitOptions.None))
                {
                    Add(new ResultsFilePart(s, 0, 0));
                }
            }
        }

        public ResultsFilePartCollection(IEnumerable<ResultsFilePart> fileParts)
        {
            foreach (var fp in fileParts)
            {
                InnerList.Add(fp);
            }
        }

        /// <summary>
        /// Adds through InnerList, so CollectionBase's OnInsert and OnValidate hooks are not
        /// called.
        /// </summary>
        public void Add(ResultsFilePart filePart)
        {
            InnerList.Add(filePart);
        }

        public void Remove(ResultsFilePart filePart)
        {
            InnerList.Remove(filePart);
        }

        public new IEnumerator<ResultsFilePart> GetEnumerator()
        {
            foreach (ResultsFilePart file in InnerList)
            {
                yield return file;
            }
        }

        /// <summary>
        /// Each name, with null treated as empty and cut to 256 characters, is followed by the
        /// separator, and the last two characters are dropped. Parts "a" and "b" give "a, b", and
        /// an empty collection gives "".
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var file in this)
            {
                string name = null;
                name = file.Name ?? string.Empty;
                int nameLength = name.Length > 256 ? 256 : name.Length > 0 ? name.Length : 0;
                builder.AppendFormat(@"{0}{1}", name.Substring(0, nameLength), SEPERATOR);
            }
            return builder.ToString(0, Math.Max(builder.Length - 2, 0));
        }
    }
}
