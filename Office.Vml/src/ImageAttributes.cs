using Office.Core.Serialization;
namespace Office.Vml
{
    /// <summary>
    /// Holds the source, cropping and picture-adjustment attributes of a VML image element, all as
    /// raw strings. The caller must already be positioned on the image element, because neither
    /// method opens or closes an element. Values pass through without being parsed or validated.
    /// </summary>
    internal class ImageAttributes
	{
		string _src;
		string _cropleft;
		string _croptop;
		string _cropright;
		string _cropbottom;
		string _gain;
		string _blacklevel;
		string _gamma;
		string _grayscale;
		string _bilevel;

		/// <summary>
		/// Every property is assigned, including those whose attribute is absent, so nothing from
		/// an earlier read survives.
		/// </summary>
		public void ReadXml(ReadContext context)
		{
			this.Source = context.GetOptionalString("src");
			this.CropLeft = context.GetOptionalString("cropleft");
			this.CropTop = context.GetOptionalString("croptop");
			this.CropRight = context.GetOptionalString("cropright");
			this.CropBottom = context.GetOptionalString("cropbottom");
			this.Gain = context.GetOptionalString("gain");
			this.BlackLevel = context.GetOptionalString("blacklevel");
			this.Gamma = context.GetOptionalString("gamma");
			this.GrayScale = context.GetOptionalString("grayscale");
			this.BiLevel = context.GetOptionalString("bilevel");
		}

		/// <summary>
		/// Because nothing is converted in between, a value such as cropleft="0.1" is written out
		/// exactly as it was read.
		/// </summary>
		public void WriteXml(WriteContext context)
		{
			context.SetOptionalString("src", this.Source);
			context.SetOptionalString("cropleft", this.CropLeft);
			context.SetOptionalString("croptop", this.CropTop);
			context.SetOptionalString("cropright", this.CropRight);
			context.SetOptionalString("cropbottom", this.CropBottom);
			context.SetOptionalString("gain", this.Gain);
			context.SetOptionalString("blacklevel", this.BlackLevel);
			context.SetOptionalString("gamma", this.Gamma);
			context.SetOptionalString("grayscale", this.GrayScale);
			context.SetOptionalString("bilevel", this.BiLevel);
		}

		/// <summary>
		/// Source maps to the src attribute; each other property name matches its XML attribute
		/// name except for letter case.
		/// </summary>
		public string Source 
		{
			get { return _src; }
			set { _src = value; }
		}
		public string CropLeft 
		{
			get { return _cropleft; }
			set { _cropleft = value; }
		}
		public string CropTop 
		{
			get { return _croptop; }
			set { _croptop = value; }
		}
		public string CropRight 
		{
			get { return _cropright; }
			set { _cropright = value; }
		}
		public string CropBottom 
		{
			get { return _cropbottom; }
			set { _cropbottom = value; }
		}
		public string Gain 
		{
			get { return _gain; }
			set { _gain = value; }
		}
		public string BlackLevel 
		{
			get { return _blacklevel; }
			set { _blacklevel = value; }
		}
		public string Gamma 
		{
			get { return _gamma; }
			set { _gamma = value; }
		}
		public string GrayScale 
		{
			get { return _grayscale; }
			set { _grayscale = value; }
		}
		public string BiLevel 
		{
			get { return _bilevel; }
			set { _bilevel = value; }
		}
	}
}
