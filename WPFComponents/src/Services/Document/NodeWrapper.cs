/*
 * Adapts an ITreeNode to IDocument, exposing the node's Id as Guid, a display name and the node's
 * data contents. The constructor subscribes to the node's PropertyChanged and relays "Count"
 * changes as NameChanged, because the name can include the count. Dispose removes that
 * subscription once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using WPFComponents.Core;

namespace WPFComponents.Services.Document
{
	public class NodeWrapper : IDocument, IDisposable
	{		
		#region Members
				
		private ITreeNode _node;

		#endregion

		#region Constructors

		public NodeWrapper(ITreeNode node)
		{
			if(node == null)
				throw new ArgumentNullException("node");

			_node = node;
            _node.PropertyChanged += NodePropertyChanged;
		}

	    private void NodePropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
            // Only "Count" is forwarded, with the node as sender; other node property changes are
            // not relayed.
            if(e.PropertyName.Equals("Count") && NameChanged != null)
                NameChanged(sender, e);
	    }

	    #endregion

		#region Public Methods

        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return _node.GetDataContents(displayMethod);
        }

        #endregion

        #region IDocument Members

        public Guid Guid
		{
			get { return _node.Id; }
		}

	    public event EventHandler NameChanged;

	    public string Name
	    {
	        get
	        {
                // A blank localized name falls back to DataContentTitle without any count.
                // Otherwise, with LocalizedName "Inbox", Count 3 and IsCountVisible true, the
                // result is "Inbox (3)".
                if (string.IsNullOrWhiteSpace(_node.LocalizedName))
                    return _node.DataContentTitle;

	            return _node.IsCountVisible ? string.Format("{0} ({1})", _node.LocalizedName, _node.Count) : _node.LocalizedName;
	        }
	    }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The IsDisposed flag makes repeated calls no-ops, so the handler is detached only once.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);

            IsDisposed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The unsubscribe runs only on the disposing path; the finalizer path (false) does
            // nothing.
            if (!disposing)
                return;

            _node.PropertyChanged -= NodePropertyChanged;
        }

        public bool IsDisposed { get; private set; }

        #endregion
	}
}
