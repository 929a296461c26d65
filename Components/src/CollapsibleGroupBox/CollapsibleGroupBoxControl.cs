/*
 * A group box with a plus or minus image in its top-left corner. A click inside that image toggles
 * Collapsed and raises CollapseBoxClicked. Collapsing records the current size, shrinks the box to
 * COLLAPSED_HEIGHT and hides all child controls. Expanding restores the recorded size and shows
 * the children again. The full size is also re-recorded on each paint while expanded, so user
 * resizes are kept.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Components.CollapsibleGroupBox
{
	public class CollapsibleGroupBoxControl : GroupBox
	{
		private bool _collapsed;
		private readonly Rectangle _toggleRect = new Rectangle(8, 2, 11, 11);
		private bool _resizingFromCollapse;
		private Size _fullSize = Size.Empty;
		public const int COLLAPSED_HEIGHT = 20;
		public event CollapseBoxClickedEventHandler CollapseBoxClicked;

		private void DrawGroupBox(Graphics g)
		{
			// Draws the frame 6 pixels below the top so the caption, drawn at y 0, straddles the
			// top border.
			var contentRect = new Rectangle(ClientRectangle.X, ClientRectangle.Y + 6, ClientRectangle.Width, ClientRectangle.Height - 6);
			GroupBoxRenderer.DrawGroupBox(g, contentRect, Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);

			//Draw top
			var lineStart = contentRect.X + 8 + _toggleRect.Width + 2;
			var lineWidth = (int)g.MeasureString(Text, Font).Width;
			// With empty text the width is clamped to 1, so the erasing line still has a positive
			// length.
			lineWidth = lineWidth < 1 ? 1 : lineWidth;
			var lineEnd = lineStart + lineWidth + 1;

			// Paints over the frame's top border under the caption in the Control colour, so the
			// text is not struck through.
			g.DrawLine(SystemPens.Control, lineStart, contentRect.Y, lineEnd, contentRect.Y);

			using (SolidBrush brush = new SolidBrush(Color.FromArgb(0, 70, 213)))
			{
				g.DrawString(Text, Font, brush, lineStart, 0);
			}
		}

		private void DrawToggleButton(Graphics g)
		{
			if (Collapsed)
			{
				g.DrawImage(CollapsibleGroupBoxResources.plus, _toggleRect);
			}
			else
			{
				g.DrawImage(CollapsibleGroupBoxResources.minus, _toggleRect);
			}
		}

		private void ToggleCollapsed()
		{
			Collapsed = !Collapsed;

			if (null != CollapseBoxClicked)
			{
				CollapseBoxClicked(this);
			}
		}

		private void HandleResize()
		{
			// Skipping while collapsed keeps the 20-pixel height from replacing the expanded size
			// that is restored later.
			if (!_resizingFromCollapse && !_collapsed)
			{
				_fullSize = Size;
			}
		}

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FullHeight
		{
			get { return _fullSize.Height; }
		}

		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Collapsed
		{
			get { return _collapsed; }
			set
			{
				// Unchanged values return early, so setting Collapsed to true twice cannot
				// overwrite _fullSize with the collapsed size.
				if (value != _collapsed)
				{
					_collapsed = value;

					if (!value)
					{
						// Restores the full size recorded while the box was last expanded.
						Size = _fullSize;
					}
					else
					{
						_fullSize = Size;
						// Raising this flag around the height change stops HandleResize from
						// recording the shrink as the full size.
						_resizingFromCollapse = true;
						Height = COLLAPSED_HEIGHT;
						_resizingFromCollapse = false;
					}

					foreach (Control c in Controls)
					{
						c.Visible = !value;
					}

					Invalidate();
				}
			}
		}

		#endregion

		#region Overriden Methods

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// _toggleRect is in client coordinates (11 by 11 at 8, 2). Clicks outside it get the
			// base mouse-up handling.
			if (_toggleRect.Contains(e.Location))
			{
				ToggleCollapsed();
			}
			else
			{
				base.OnMouseUp(e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			HandleResize();
			DrawGroupBox(e.Graphics);
			DrawToggleButton(e.Graphics);
		}

		#endregion
	}
}
