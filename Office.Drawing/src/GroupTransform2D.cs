namespace Office.Drawing
{
	/// <summary>
	/// The transform of a group shape (xfrm in grpSpPr). Its child offset and extent give the
	/// coordinate space of the shapes in the group; Transform2D reads and writes them.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.7.5</para>
	public class GroupTransform2D : Transform2D
	{
	}
}
