// Stand-in, written for this project, for SmartPropertyGrid's SubCategory: a category row inside
// another category.
namespace VisualHint.SmartPropertyGrid
{
	public class SubCategory : Property
	{
		internal SubCategory(PropertyGrid grid, int id, string displayName)
			: base(grid, id, displayName)
		{
		}
	}
}
