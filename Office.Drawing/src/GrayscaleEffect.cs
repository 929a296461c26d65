using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// An effect that converts the input to a grayscale output by computing the luminance of the input and setting the color channels to this value.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.27</para>
	public class GrayscaleEffect : Effect
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			// The element has no attributes or children. The using block still opens and closes it
			// so the reader moves past it.
			using(context.Read("grayscl"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("grayscl"))
			{
			}
		}
	}
}
