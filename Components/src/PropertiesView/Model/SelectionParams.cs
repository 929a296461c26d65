namespace Components.PropertiesView.Model
{
	/// <summary>
	/// Which property of the bound store a PropertiesControl selects: its index in
	/// PropertyStore.Properties.
	/// </summary>
	public class SelectionParams
	{
		public SelectionParams(int propertyIndex)
		{
			PropertyIndex = propertyIndex;
		}

		public int PropertyIndex { get; private set; }
	}
}
