using System.Collections.ObjectModel;

namespace Office.Drawing
{
	/// <summary>
	/// The picture resources of a GeometriesFactory, by resource id.
	/// </summary>
	public class ImageCollection : Collection<Image>
	{
	}
}
