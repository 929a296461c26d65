using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace Components.PopupWindow
{
	/// <summary>
	/// Wraps a borderless top-most form and fades it in and out with a timer; not a Control itself.
	/// </summary>
	public class PopupWindowControl : IDisposable
	{
		private readonly Components.PopupWindow.PopupWindowForm _popupForm;
		private readonly Timer _fadeTimer;

		private int _fadeDelay;
		enum FadeStatus
		{
			None,
			Showing,
			Hiding,
			Pending
		}
		private FadeStatus _fadeStatus;
		/// <summary>
		/// Fade state saved on mouse enter so it can resume after the mouse leaves.
		/// </summary>
		private FadeStatus _previouseFadeStatus;

		/// <summary>
		/// Raised when the window needs to be repainted
		/// </summary>
		public event PaintEventHandler Paint
		{
			add { _popupForm.Paint += value; }
			remove { _popupForm.Paint -= value; }
		}

		public PopupWindowControl()
			: this(null)
		{
		}
		public PopupWindowControl(Form owner)
		{
			// Starts hidden and fully transparent so a fade-in begins from zero.
			_popupForm = new PopupWindowForm
			{
				Visible = false,
				Opacity = 0,
				TopMost = true
			};
			// 20 ms ticks; fade steps 0.10 per tick, so a full fade from 0 to 1.0 takes about 10
			// ticks, roughly 200 ms plus the delay ticks.
			_fadeTimer = new Timer
			{
				Interval = 20,
				Enabled = false
			};

			FullOpacity = 1.0;
			_popupForm.Owner = owner;
			_popupForm.MouseEnter += OnMouseEnter;
			_popupForm.MouseLeave += OnMouseLeave;
			_fadeTimer.Tick += OnTimerTick;
			Controls = new PopupWindowsControlsCollection();
			Controls.CollectionChanged += OnControlsCollectionModify;
		}

		public void Dispose()
		{
			_popupForm.Dispose();
			_fadeTimer.Dispose();
		}

		/// <summary>
		/// Show the popup window.
		/// </summary>
		public void Show()
		{
			Show(Point.Empty, false);
		}

		/// <summary>
		/// Show the popup window in a given location
		/// </summary>
		/// <param name="location">Location of the window</param>
		/// <param name="noFade">If true, UseFading is ignored and fading is forbiden</param>
		public void Show(Point location, bool noFade)
		{
			// Show and Validate run only on the first call, so repeated Show calls only move and
			// fade.
			if (!_popupForm.Visible)
			{
				_popupForm.Show();
				_popupForm.Validate();
			}

			// Point.Empty means keep the current position; a clipped window never moves.
			if (location != Point.Empty && !Clip)
			{
				Location = location;
			}

			// Keeps the hover border while the mouse is over the window.
			if (DrawBorder && _popupForm.BorderWidth != BorderSizeOnHover)
			{
				_popupForm.BorderWidth = BorderSize;
			}

			if (UseFading && !noFade)
			{
				_fadeStatus = FadeStatus.Showing;
				_fadeDelay = ShowFadeDelayTicks;
				_fadeTimer.Start();
			}
			else
			{
				_popupForm.Opacity = FullOpacity;
			}
		}

		/// <summary>
		/// Hide the popup window 
		/// </summary>
		/// <param name="hideType">Values of the <see cref="PopupWindowHideTypes"/> enumeration.</param>
		public void Hide(PopupWindowHideTypes hideType)
		{
			bool fade = ((hideType & PopupWindowHideTypes.Fade) != 0);
			bool force = ((hideType & PopupWindowHideTypes.Force) != 0);
			bool ifNotHovering = ((hideType & PopupWindowHideTypes.IfNotHovering) != 0);

			// A clipped window is hidden only when Force is set.
			if (!force && Clip)
				return;

			// Check if the mouse does not hover the window
			// This is required because we only get MouseLeave events only when
			// the mouse hovers a child control and not the window itself
			if (ifNotHovering && ! _popupForm.IsDisposed)
			{
				var cursor = Cursor.Position;
				// Mouse still over the window, so it stays visible.
				if (_popupForm.RectangleToScreen(_popupForm.ClientRectangle).Contains(cursor))
					return;
			}

			if (UseFading)
			{
				if (fade)
				{
					_fadeDelay = HideFadeDelayTicks;
					_fadeStatus = FadeStatus.Hiding;
					_fadeTimer.Start();
				}
				else
				{
					_popupForm.Opacity = 0.0;
					_popupForm.Hide();
					// Gives focus back to the owner after the top-most pop-up disappears.
					if (_popupForm.Owner != null)
						_popupForm.Owner.Focus();
					_fadeStatus = FadeStatus.None;
					_fadeTimer.Stop();
				}
			}
			else
			{
				_popupForm.Opacity = 0.0;
				_popupForm.Hide();
				if (_popupForm.Owner != null)
					_popupForm.Owner.Focus();
				_fadeStatus = FadeStatus.None;
				_fadeTimer.Stop();
			}
		}

		/// <summary>
		/// Causes the popup window to repaint
		/// </summary>
		public void Invalidate()
		{
			_popupForm.Invalidate();
		}

		/// <summary>
		/// Hovering freezes any fade at full opacity until the mouse leaves.
		/// </summary>
		protected virtual void OnMouseEnter(object sender, EventArgs e)
		{
			if (_fadeStatus != FadeStatus.Pending)
				_previouseFadeStatus = _fadeStatus;
			_fadeStatus = FadeStatus.Pending;
			_popupForm.Opacity = FullOpacity;
			_fadeTimer.Stop();

			if (DrawBorder && _popupForm.BorderWidth != BorderSizeOnHover)
			{
				_popupForm.BorderWidth = BorderSizeOnHover;
				_popupForm.Invalidate();
			}
		}

		protected virtual void OnMouseLeave(object sender, EventArgs e)
		{
			Point cursorPosition = Cursor.Position;
			// Ignores leave events raised when the mouse moves from a child control to the form
			// itself.
			if (!_popupForm.Bounds.Contains(cursorPosition))
			{
				// Resumes the fade that was interrupted by hovering, if any.
				if (_previouseFadeStatus != FadeStatus.None)
				{
					_fadeStatus = _previouseFadeStatus;
					_previouseFadeStatus = FadeStatus.None;
					_fadeTimer.Start();
				}

				if (DrawBorder && _popupForm.BorderWidth != BorderSize)
				{
					_popupForm.BorderWidth = BorderSize;
					_popupForm.Invalidate();
				}
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			// Waits the delay ticks before changing opacity.
			if (_fadeDelay > 0)
			{
				_fadeDelay--;
				return;
			}

			if (_fadeStatus == FadeStatus.Showing)
			{
				_popupForm.Opacity += 0.10;
				// Opacity can pass FullOpacity by up to one step; the check uses >= so the fade
				// still stops.
				if (_popupForm.Opacity >= FullOpacity)
				{
					_fadeTimer.Stop();
					_fadeStatus = FadeStatus.None;
				}
			}
			else if (_fadeStatus == FadeStatus.Hiding)
			{
				_popupForm.Opacity -= 0.10;
				if (_popupForm.Opacity <= 0.0)
				{
					_fadeTimer.Stop();
					_popupForm.Hide();
					_fadeStatus = FadeStatus.None;
				}
			}
		}

		private void OnControlsCollectionModify(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Child controls get the same hover handlers so hovering them also pauses fading.
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (Control item in e.NewItems)
				{
					item.MouseEnter += OnMouseEnter;
					item.MouseLeave += OnMouseLeave;
					_popupForm.Controls.Add(item);
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (Control item in e.OldItems)
				{
					item.MouseEnter -= OnMouseEnter;
					item.MouseLeave -= OnMouseLeave;
					_popupForm.Controls.Remove(item);
				}
			}
		}

		/// <summary>
		/// If set to false, the <see cref="HideFadeDelayTicks"/> and
		/// <see cref="ShowFadeDelayTicks"/> properties are ignored and fading is
		/// forbiden.
		/// </summary>
		public bool UseFading
		{
			get;
			set;
		}

		/// <summary>
		/// Get/set the upper left location of the popup window
		/// </summary>
		public Point Location
		{
			get { return _popupForm.Location; }

			set
			{
				// Clamps the window inside the working area of the owner's screen, or the primary
				// screen without an owner.
				Rectangle workingArea = (_popupForm.Owner == null ?
					Screen.PrimaryScreen.WorkingArea
					:
					Screen.FromControl(_popupForm.Owner).WorkingArea);

				// Only the right and bottom edges are clamped, against the area's right and
				// bottom edges.
				if ((value.X + _popupForm.Width) > workingArea.Right)
					value.X = workingArea.Right - _popupForm.Width;
				if ((value.Y + _popupForm.Height) > workingArea.Bottom)
					value.Y = workingArea.Bottom - _popupForm.Height;

				_popupForm.Location = value;
			}
		}

		/// <summary>
		/// Indicates whether to draw a border around the popup window
		/// </summary>
		public bool DrawBorder
		{
			get { return _popupForm.DrawBorder; }
			set { _popupForm.DrawBorder = value; }
		}

		/// <summary>
		/// Number of timer ticks to wait before starting to show the popup window
		/// </summary>
		public int ShowFadeDelayTicks
		{
			get;
			set;
		}

		/// <summary>
		/// Number of timer ticks to wait before hiding the popup window
		/// </summary>
		public int HideFadeDelayTicks
		{
			get;
			set;
		}

		/// <summary>
		/// Final opacity of the popup window
		/// </summary>
		public double FullOpacity
		{
			get;
			set;
		}

		/// <summary>
		/// Interval in milliseconds of the fade timer
		/// </summary>
		public int FadeTimerInterval
		{
			get { return _fadeTimer.Interval; }
			set { _fadeTimer.Interval = value; }
		}

		/// <summary>
		/// First color of the background gradient
		/// </summary>
		public Color BackColorFirst
		{
			get { return _popupForm.BackColorFirst; }
			set { _popupForm.BackColorFirst = value; }
		}

		/// <summary>
		/// Second color of the background gradient
		/// </summary>
		public Color BackColorSecond
		{
			get { return _popupForm.BackColorSecond; }
			set { _popupForm.BackColorSecond = value; }
		}

		/// <summary>
		/// Use with DragAreadImage, color of the first gradient of the drag area
		/// </summary>
		public Color DragAreaColorFirst
		{
			get { return _popupForm.DragAreaColorFirst; }
			set { _popupForm.DragAreaColorFirst = value; }
		}

		/// <summary>
		/// Use with DragAreadImage, color of the second gradient of the drag area
		/// </summary>
		public Color DragAreaColorSecond
		{
			get { return _popupForm.DragAreaColorSecond; }
			set { _popupForm.DragAreaColorSecond = value; }
		}

		/// <summary>
		/// Image in the drag area
		/// </summary>
		public Image DragAreaImage
		{
			get { return _popupForm.DragAreaImage; }
			set { _popupForm.DragAreaImage = value; }
		}

		/// <summary>
		/// Color of the border
		/// </summary>
		public Color BorderColor
		{
			get { return _popupForm.BorderColor; }
			set { _popupForm.BorderColor = value; }
		}

		/// <summary>
		/// If set to true, the position of the window does not change until this property 
		/// is set to false. This allows the user to really use the links without fear to lose the window
		/// </summary>
		public bool Clip
		{
			get;
			set;
		}

		/// <summary>
		/// Size of the border. Used only when <see cref="DrawBorder"/> is set to true
		/// </summary>
		public float BorderSize
		{
			get;
			set;
		}

		public float BorderSizeOnHover
		{
			get;
			set;
		}

		/// <summary>
		/// Collecion of controls to show on the popup window
		/// </summary>
		protected PopupWindowsControlsCollection Controls
		{
			get;
			private set;
		}

		/// <summary>
		/// Get/set the height of the window
		/// </summary>
		public int Height
		{
			get { return _popupForm.Height; }
			set { _popupForm.Height = value; }
		}

		/// <summary>
		/// Get/set the width of the window
		/// </summary>
		public int Width
		{
			get { return _popupForm.Width; }
			set { _popupForm.Width = value; }
		}
	}
}
