using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Components.PopupWindow
{
	/// <summary>
	/// The borderless window behind a <see cref="PopupWindowControl"/>: a vertical gradient from
	/// BackColorFirst to BackColorSecond, an optional border, and, when DragAreaImage is set, a
	/// strip along the top that moves the window when dragged.
	/// </summary>
	public class PopupWindowForm : Form
	{
		private const int DRAG_AREA_HEIGHT = 8;

		private Color _backColorFirst = SystemColors.Window;
		private Color _backColorSecond = SystemColors.Window;
		private Color _borderColor = SystemColors.WindowFrame;
		private Color _dragAreaColorFirst = SystemColors.Control;
		private Color _dragAreaColorSecond = SystemColors.Control;
		private Image _dragAreaImage;
		private bool _drawBorder;
		private float _borderWidth = 1f;
		/// <summary>
		/// Where the mouse took the drag strip, relative to the window; null when not dragging.
		/// </summary>
		private Point? _dragStart;

		public PopupWindowForm()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			SetStyle(
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw,
				true);
		}

		/// <summary>
		/// Showing the popup leaves the focus where it is.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public Color BackColorFirst
		{
			get { return _backColorFirst; }
			set
			{
				_backColorFirst = value;
				Invalidate();
			}
		}

		public Color BackColorSecond
		{
			get { return _backColorSecond; }
			set
			{
				_backColorSecond = value;
				Invalidate();
			}
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}

		public float BorderWidth
		{
			get { return _borderWidth; }
			set
			{
				_borderWidth = value;
				Invalidate();
			}
		}

		public bool DrawBorder
		{
			get { return _drawBorder; }
			set
			{
				_drawBorder = value;
				Invalidate();
			}
		}

		public Color DragAreaColorFirst
		{
			get { return _dragAreaColorFirst; }
			set
			{
				_dragAreaColorFirst = value;
				Invalidate();
			}
		}

		public Color DragAreaColorSecond
		{
			get { return _dragAreaColorSecond; }
			set
			{
				_dragAreaColorSecond = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Null leaves the window without a drag strip.
		/// </summary>
		public Image DragAreaImage
		{
			get { return _dragAreaImage; }
			set
			{
				_dragAreaImage = value;
				Invalidate();
			}
		}

		private Rectangle DragArea
		{
			get { return _dragAreaImage == null ? Rectangle.Empty : new Rectangle(0, 0, ClientSize.Width, DRAG_AREA_HEIGHT); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			var client = ClientRectangle;
			if (client.Width <= 0 || client.Height <= 0)
			{
				return;
			}
			using (var brush = new LinearGradientBrush(client, _backColorFirst, _backColorSecond, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, client);
			}

			var dragArea = DragArea;
			if (!dragArea.IsEmpty && dragArea.Width > 0)
			{
				using (var brush = new LinearGradientBrush(dragArea, _dragAreaColorFirst, _dragAreaColorSecond, LinearGradientMode.Vertical))
				{
					e.Graphics.FillRectangle(brush, dragArea);
				}
				// The image is centred in the strip at its own size.
				var x = dragArea.X + (dragArea.Width - _dragAreaImage.Width) / 2;
				var y = dragArea.Y + (dragArea.Height - _dragAreaImage.Height) / 2;
				e.Graphics.DrawImage(_dragAreaImage, x, y, _dragAreaImage.Width, _dragAreaImage.Height);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Drawn after the Paint handlers so the border stays on top of what they draw. The pen
			// is centred on the rectangle, so it is inset by half its width.
			if (_drawBorder && _borderWidth > 0)
			{
				using (var pen = new Pen(_borderColor, _borderWidth))
				{
					var inset = _borderWidth / 2;
					e.Graphics.DrawRectangle(pen, inset, inset, ClientSize.Width - _borderWidth, ClientSize.Height - _borderWidth);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && DragArea.Contains(e.Location))
			{
				_dragStart = e.Location;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_dragStart.HasValue)
			{
				var start = _dragStart.Value;
				Location = new Point(Location.X + e.X - start.X, Location.Y + e.Y - start.Y);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_dragStart = null;
			base.OnMouseUp(e);
		}
	}
}
