using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Components.TwoModeButton
{
	/// <summary>
	/// A button with two modes, e.g. Start and Stop: each mode has its own text and image, and a
	/// click raises the event of the mode shown (Click1 or Click2). It starts in the first mode.
	/// </summary>
	public class TwoModeButtonControl : Button
	{
		private string _text1 = string.Empty;
		private string _text2 = string.Empty;
		private Image _image1;
		private Image _image2;

		public TwoModeButtonControl()
		{
			IsFirstMode = true;
		}

		public event EventHandler Click1;

		public event EventHandler Click2;

		[Browsable(false)]
		public bool IsFirstMode { get; private set; }

		public string Text1
		{
			get { return _text1; }
			set
			{
				_text1 = value ?? string.Empty;
				ShowMode();
			}
		}

		public string Text2
		{
			get { return _text2; }
			set
			{
				_text2 = value ?? string.Empty;
				ShowMode();
			}
		}

		public Image Image1
		{
			get { return _image1; }
			set
			{
				_image1 = value;
				ShowMode();
			}
		}

		public Image Image2
		{
			get { return _image2; }
			set
			{
				_image2 = value;
				ShowMode();
			}
		}

		/// <summary>
		/// Shows the first mode when firstMode is true, else the second.
		/// </summary>
		public void Switch(bool firstMode)
		{
			IsFirstMode = firstMode;
			ShowMode();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			var handler = IsFirstMode ? Click1 : Click2;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		private void ShowMode()
		{
			Text = IsFirstMode ? _text1 : _text2;
			Image = IsFirstMode ? _image1 : _image2;
		}
	}
}
