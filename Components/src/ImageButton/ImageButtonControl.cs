using System.Drawing;
using System.Windows.Forms;

namespace Components.ImageButton
{
	/// <summary>
	/// A button drawn as an image: ImageNormal at rest, ImageHover under the mouse, and ImageActive
	/// while pressed or checked. A missing hover or active image falls back to ImageNormal.
	/// </summary>
	public class ImageButtonControl : Control
	{
		private Image _imageNormal;
		private Image _imageHover;
		private Image _imageActive;
		private bool _checked;
		private bool _hovering;
		private bool _pressed;

		public ImageButtonControl()
		{
			SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.SupportsTransparentBackColor,
				true);
			BackColor = Color.Transparent;
		}

		public Image ImageNormal
		{
			get { return _imageNormal; }
			set
			{
				_imageNormal = value;
				Invalidate();
			}
		}

		public Image ImageHover
		{
			get { return _imageHover; }
			set
			{
				_imageHover = value;
				Invalidate();
			}
		}

		public Image ImageActive
		{
			get { return _imageActive; }
			set
			{
				_imageActive = value;
				Invalidate();
			}
		}

		/// <summary>
		/// A checked button keeps showing ImageActive, as a toggle.
		/// </summary>
		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The image drawn for the current state.
		/// </summary>
		protected Image CurrentImage
		{
			get
			{
				if ((_pressed || _checked) && _imageActive != null)
				{
					return _imageActive;
				}
				if (_hovering && _imageHover != null)
				{
					return _imageHover;
				}
				return _imageNormal;
			}
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			_hovering = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			_hovering = false;
			_pressed = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				_pressed = true;
				Invalidate();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var image = CurrentImage;
			if (image != null)
			{
				e.Graphics.DrawImage(image, ClientRectangle);
			}
		}
	}
}
