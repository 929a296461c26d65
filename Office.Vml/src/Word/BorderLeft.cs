/*
 * Supplies borderleft as the Name of this BorderBase subclass.
 */
namespace Office.Vml.Word 
{
	internal class BorderLeft : BorderBase 
	{
		internal override string Name 
		{
			get { return "borderleft"; }
		}
	}
}
