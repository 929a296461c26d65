namespace Office.Drawing
{
	/// <summary>
	/// A picture resource of a shape together with the colour drawn behind its transparent
	/// parts.
	/// </summary>
	public class Image
	{
		public Image(System.Drawing.Image picture, System.Drawing.Color backgroundColor)
		{
			Picture = picture;
			BackgroundColor = backgroundColor;
		}

		/// <summary>
		/// The picture, or null when the resource has none.
		/// </summary>
		public System.Drawing.Image Picture { get; private set; }

		public System.Drawing.Color BackgroundColor { get; private set; }
	}
}
