// Stand-in, written for this project, for SmartPropertyGrid's RootCategory: a top-level category
// row.
namespace VisualHint.SmartPropertyGrid
{
	public class RootCategory : Property
	{
		internal RootCategory(PropertyGrid grid, int id, string displayName)
			: base(grid, id, displayName)
		{
		}
	}
}
