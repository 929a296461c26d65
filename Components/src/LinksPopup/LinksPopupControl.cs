using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Components.ImageButton;
using Components.PopupWindow;

namespace Components.LinksPopup
{
	using PictureBox = System.Windows.Forms.PictureBox;

	/// <summary>
	/// Pop-up with a text label, three buttons at the top right and one row per link below a
	/// separator line.
	/// </summary>
	public class LinksPopupControl : PopupWindowControl
	{
		private const int TEXT_LINKS_SPLIT_PADDING_HEIGHT = 10;

		private readonly Label _text;
		private readonly ImageButtonControl _closeButton;
		private readonly ImageButtonControl _clipButton;
		private readonly ImageButtonControl _copyTextButton;
		/// <summary>
		/// Set when clipping is switched off, so the next mouse leave fades the window out.
		/// </summary>
		private bool _clipDeactivate;

		public LinksPopupControl()
			: this(null)
		{
		}

		public LinksPopupControl(Form owner)
			: base(owner)
		{
			// Base settings
			DrawBorder = true;
			BackColorFirst = Color.White;
			BackColorSecond = Color.FromArgb(215, 235, 255); // Light blue
			BorderColor = Color.FromArgb(75, 100, 145); // Blue
			DragAreaColorFirst = Color.FromArgb(255, 255, 255); // White
			DragAreaColorSecond = Color.FromArgb(200, 225, 255);  // Blue
			BorderSize = 1.5f;
			BorderSizeOnHover = 2.0f;
			DragAreaImage = LinksPopupResources.DragArea;
			Links = new LinksCollection();

			// Text label
			_text = new Label
			{
				AutoSize = true,
				AutoEllipsis = true,
				Left = TEXT_LINKS_SPLIT_PADDING_HEIGHT,
				Top = TEXT_LINKS_SPLIT_PADDING_HEIGHT + 2,
				MaximumSize = new Size(Width - 80, 200),
				BackColor = Color.Transparent
			};
			Controls.Add(_text);

			// Close (X) button
			_closeButton = new ImageButtonControl
			{
				ImageNormal = LinksPopupResources.Close_Normal,
				ImageHover = LinksPopupResources.Close_Hover,
				ImageActive = LinksPopupResources.Close_Active,
				Size = new Size(17, 17),
				Left = Width - 20,
				Top = TEXT_LINKS_SPLIT_PADDING_HEIGHT
			};
			Controls.Add(_closeButton);

			// Clip
			_clipButton = new ImageButtonControl
			{
				ImageNormal = LinksPopupResources.Clip_Normal,
				ImageHover = LinksPopupResources.Clip_Hover,
				ImageActive = LinksPopupResources.Clip_Active,
				Size = new Size(17, 17),
				Left = Width - 40,
				Top = TEXT_LINKS_SPLIT_PADDING_HEIGHT
			};
			Controls.Add(_clipButton);

			// Copy text
			_copyTextButton = new ImageButtonControl
			{
				ImageNormal = LinksPopupResources.Copy_Normal,
				ImageHover = LinksPopupResources.Copy_Hover,
				ImageActive = LinksPopupResources.Copy_Active,
				Size = new Size(17, 17),
				Left = Width - 60,
				Top = TEXT_LINKS_SPLIT_PADDING_HEIGHT
			};
			Controls.Add(_copyTextButton);

			// Events
			Links.CollectionChanged += OnLinksModify;
			Paint += OnPaint;
			_closeButton.Click += OnClose;
			_clipButton.Click += OnClip;
			_copyTextButton.Click += OnCopy;
		}

		/// <summary>
		/// Triggers when an image button was clicked
		/// </summary>
		private void OnClose(object sender, EventArgs e)
		{
			// Force closing, remove the Clip mode in case
			Clip = false;
			_clipButton.Checked = false;
			Hide(PopupWindowHideTypes.Force);
		}

		/// <summary>
		/// Triggers when an image button was clicked
		/// </summary>
		private void OnClip(object sender, EventArgs e)
		{
			Clip = !Clip;
			_clipButton.Checked = Clip;

			if (! Clip)
				_clipDeactivate = true;
		}

		/// <summary>
		/// Triggers when an image button was clicked
		/// </summary>
		private void OnCopy(object sender, EventArgs e)
		{
			Clipboard.SetText(_text.Text);
		}

		/// <summary>
		/// Triggers when the list of links is modified
		/// </summary>
		private void OnLinksModify(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Replace)
			{
				OnLinksModify(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems, e.OldStartingIndex));
				OnLinksModify(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems, e.NewStartingIndex));
				return;
			}

			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				// Each link gets an icon box and a link label, both tagged with the link for later
				// lookup and removal.
				foreach (Link link in e.NewItems)
				{
					var pictureBox = new PictureBox
					{
						Width = 16,
						Height = 16,
						Left = TEXT_LINKS_SPLIT_PADDING_HEIGHT,
						Tag = link,
						BackColor = Color.Transparent
					};
					if (link.Icon != null)
					{
						pictureBox.Image = link.Icon;
					}
					Controls.Add(pictureBox);

					var linkLabel = new LinkLabel
					{
						AutoEllipsis = true,
						AutoSize = false,
						Width = Width - 20,
						Text = link.Text,
						Tag = link,
						Left = pictureBox.Left + pictureBox.Width + 5,
						BackColor = Color.Transparent
					};
					// Inactive links are shown as plain disabled text and cannot be clicked.
					if (!link.Active)
					{
						linkLabel.LinkBehavior = LinkBehavior.NeverUnderline;
						linkLabel.DisabledLinkColor = SystemColors.WindowText;
						linkLabel.Enabled = false;
					}
					linkLabel.Click += OnLinkClick;
					Controls.Add(linkLabel);
				}

				RepositionControls();
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
			{
				var removedControls = new List<Control>();
				// Controls are collected first because removing them while iterating Controls
				// would change the collection.
				foreach (Control control in Controls)
				{
					// Check if the associated Link was removed
					var link = control.Tag as Link;
					if (link != null)
					{
						bool isRemoved = e.OldItems == null;
						foreach (Link removedLink in e.OldItems ?? new List<Link>())
						{
							if (link == removedLink)
							{
								isRemoved = true;
								break;
							}
						}

						if (isRemoved)
							removedControls.Add(control);
					}
				}

				// Remove the control after we finished to iterate the collection
				foreach (Control control in removedControls)
				{
					Controls.Remove(control);
					// Only link labels had the click handler attached.
					if (control is LinkLabel)
						control.Click -= OnLinkClick;
				}
				RepositionControls();
				if (e.Action == NotifyCollectionChangedAction.Reset && Links.Count > 0)
					OnLinksModify(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<Link>(Links)));
			}
		}

		/// <summary>
		/// Triggers when a link was clicked
		/// </summary>
		private void OnLinkClick(object sender, EventArgs e)
		{
			var linkLabel = sender as LinkLabel;
			if (linkLabel != null)
			{
				var link = linkLabel.Tag as Link;
				if (link != null)
				{
					link.OnLinkClick();
					Hide(PopupWindowHideTypes.Force);
				}
			}
		}

		/// <summary>
		/// Draws the line above the section of links
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs e)
		{
			// If links are added, and there is a border, draw a line above the links area
			if (Links.Count > 0 && DrawBorder)
			{
				// Must match the padding RepositionControls leaves between the text and the first
				// link.
				int y = _text.Top + _text.Height + TEXT_LINKS_SPLIT_PADDING_HEIGHT;
				using (Brush brush = new SolidBrush(Color.Black))
				using (Pen pen = new Pen(brush))
				{
					// Draw the line...
					e.Graphics.DrawLine(pen, 0, y, Width - 1, y);
				}
			}
		}

		protected override void OnMouseLeave(object sender, EventArgs e)
		{
			if (_clipDeactivate)
				Hide(PopupWindowHideTypes.Fade);

			_clipDeactivate = false;

			base.OnMouseLeave(sender, e);
		}

		/// <summary>
		/// Reposition controls after modification in the text box or links collection
		/// </summary>
		private void RepositionControls()
		{
			// Set the bottom end position of the text
			int textEndPoint = _text.Top + _text.Height;

			if (Links.Count > 0)
			{
				// Add additional padding
				if (DrawBorder)
					textEndPoint += TEXT_LINKS_SPLIT_PADDING_HEIGHT + 10;

				// Update links controls
				int currentY = textEndPoint;
				// Relies on each icon box coming just before its label in Controls, so both share
				// the same row.
				foreach (Control control in Controls)
				{
					if (control is PictureBox && control.Tag is Link)
					{
						control.Top = currentY;
					}
					else if (control is LinkLabel && control.Tag is Link)
					{
						// Set the offset a littele so the link will look better
						control.Top = currentY + 2;
						// Each row advances by the label height plus 2; for a 23-pixel label, rows
						// are 25 pixels apart.
						currentY += control.Height + 2;
					}
				}

				// Window height ends at the last row with no bottom padding.
				Height = currentY;
			}
			else
			{
				// Only the text label
				Height = textEndPoint + TEXT_LINKS_SPLIT_PADDING_HEIGHT;
			}
		}

		/// <summary>
		/// Altering the Links property fires the modify events and calls RepositionControls
		/// So, to keep a common API and avoid calling it explicitly, the Links property is read-only
		/// Use it as any other, except for assignments.
		/// </summary>
		public LinksCollection Links
		{
			get;
			private set;
		}

		/// <summary>
		/// Get/set the text of the control
		/// </summary>
		public string Text
		{
			get { return _text.Text; }
			set
			{
				_text.Text = value;
				RepositionControls();
			}
		}

		/// <summary>
		/// Get/set the width of the control
		/// </summary>
		public new int Width
		{
			get { return base.Width; }
			set
			{
				// Buttons and the text limit are kept right-aligned to the new width; existing
				// link labels keep their old width.
				base.Width = value;

				// Update controls
				_closeButton.Left = Width - 20;
				_clipButton.Left = Width - 40;
				_copyTextButton.Left = Width - 60;
				SetTextSize(new Size(Width - 80, 200));
			}
		}

		/// <summary>
		/// Set the maximum size allowed for the text
		/// </summary>
		/// <param name="size">New size</param>
		protected void SetTextSize(Size size)
		{
			_text.MaximumSize = size;
		}
	}
}
