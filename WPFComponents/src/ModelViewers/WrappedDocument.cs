/*
 * Presents a fixed group of data contents as one named document with a constant identifier,
 * returning the contents given at construction on every request.
 */
using System;
using System.Collections.Generic;
using WPFComponents.Core;
using Infrastructure.Interfaces.Data;
using Infrastructure;

namespace WPFComponents.ModelViewers
{
    public class WrappedDocument : IDocument, INamed
    {
        readonly IEnumerable<IDataContent> _documents;
        readonly Guid _id;
        string _name;

        public WrappedDocument(Guid id, string name, params IDataContent[] documents)
        {
            _id = id;
            // Keeps the params array itself, so changes a caller makes to a passed-in array show
            // through GetDataContents.
            _documents = documents;
            _name = name;
        }

        /// <summary>
        /// The display method is ignored, so every call returns the same sequence.
        /// </summary>
        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return _documents;
        }

        public Guid Guid
        {
            get { return _id; }
        }


        #region INamed Members

        public event EventHandler NameChanged;

        public string Name
        {
            get { return _name; }
        }

        #endregion
    }
}
