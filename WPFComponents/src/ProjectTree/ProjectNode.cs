using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.Core;
using WPFComponents.Services.Document;
using System.Drawing;

namespace WPFComponents.ProjectTree
{
	public abstract class ProjectNode : TreeNode, IDocument, INamed, IComparable
	{
		public event EventHandler NameChanged;
		public event NodeActionEventHandler Opened;
		public event NodeActionEventHandler Selected;
		public event NodeActionEventHandler Removed;
		public event NodeActionEventHandler Renamed;
		public event NodeActionEventHandler TypeChanged;

		private DateTime _clickTime;
		bool _isEnabled;
		private Guid _id = Guid.Empty;

		protected ProjectNode(ProjectNodeType type, string text) : base(text)
		{
			IsEnabled = true;
			Type = type;
		}

		public virtual IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
		{
			yield break;
		}

		#region Virtual methods

		/// <summary>
		/// An enabled node that can be opened opens as a document of its project.
		/// </summary>
		internal virtual void OnOpen()
		{
			if (CanOpen)
			{
				if (IsEnabled)
				{
					var root = GetRoot();
					if (root != null)
					{
						DocumentService.Open(this, root.ProjectGuid);
						RaiseNodeActionEvent(Opened);
					}
				}
			}
		}

		private ProjectRoot GetRoot()
		{
			TreeNode node = this;
			while (node != null && !(node is ProjectRoot))
			{
				node = node.Parent;
			}
			return node as ProjectRoot;
		}

		protected virtual void OnSelect()
		{
		}

		internal virtual void OnRemove()
		{
			RaiseNodeActionEvent(Removed);
		}

		public virtual void OnKeyAction(Keys keys)
		{
			switch (keys)
			{
				case Keys.Return:
					OnOpen();
					break;
			}
		}

		protected void OnNameChange()
		{
			if (NameChanged != null) NameChanged(this, EventArgs.Empty);
		}

		#endregion Virtual methods

		#region Public Methods

		public void Expand()
		{
			CrossThreadTreeNodeAccess.SafeExpand(this);
		}

		public void Collapse()
		{
			CrossThreadTreeNodeAccess.SafeCollapse(this);
		}

		public virtual void ChildNodesChanged()
		{
		}

		private void ShowContextMenu(Point location)
		{
		}

		protected virtual void ModifyContextMenu(ContextMenu contextMenu)
		{
		}

		private void RaiseNodeActionEvent(NodeActionEventHandler eventHandler)
		{
			if (eventHandler != null) eventHandler(this);
		}

		#endregion

		#region Properties

		internal virtual bool CanOpen
		{
			get { return false; }
		}

		public ProjectNodeType Type
		{
			get
			{
				// The node type is stored as the image index, so each enum value must match its
				// icon's position in the image list.
				return (ProjectNodeType)ImageIndex;
			}
			set
			{
				CrossThreadTreeNodeAccess.SafeImageIndex(this, (int)value);
				// The selected image is set too, so the icon stays the same while the node is
				// selected.
				CrossThreadTreeNodeAccess.SafeSelectedImageIndex(this, (int)value);
				RaiseNodeActionEvent(TypeChanged);
			}
		}

		/// <summary>
		/// This hides TreeNode.Text. Writes made through a TreeNode reference bypass it and raise
		/// no Renamed.
		/// </summary>
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				CrossThreadTreeNodeAccess.SafeText(this, value);
				// Renamed is raised even when the text is unchanged. NameChanged is not raised
				// here.
				RaiseNodeActionEvent(Renamed);
			}
		}

		public virtual Guid Guid
		{
			// The id is created on first read and kept after that, so Guid.Empty only means "not
			// yet assigned" and is never returned.
			get { return _id != Guid.Empty ? _id : (_id = Guid.NewGuid()); }
		}

		#region INamed interface properties

		string Core.INamed.Name
		{
			get { return Text; }
		}

		#endregion INamed interface properties

		protected bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				ForeColor = _isEnabled ? SystemColors.WindowText : SystemColors.GrayText;
			}
		}

		#endregion Properties

		public virtual int CompareTo(object obj)
		{
			var node = obj as TreeNode;
			// Null and non-TreeNode objects sort before this node.
			if (node == null) return 1;
			return Text.CompareTo(node.Text);
		}
	}
}
