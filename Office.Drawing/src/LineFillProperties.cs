using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Provides a base class for fill properties which are used with line end and outline styles.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.0</para>
	public abstract class LineFillProperties : FillProperties
	{
        /// <summary>
        /// Only these four fill kinds are valid for lines and line ends. Any other element name
        /// returns null without being read.
        /// </summary>
        internal static LineFillProperties ReadOptionalLineFillProperties(ReadContext context)
        {
            switch (context.ReaderLocalName)
            {
                case "noFill":
                    return context.ReadElement<NoFillProperties>();
                case "solidFill":
					return context.ReadElement<SolidColorFillProperties>(() => new SolidColorFillProperties());
                case "gradFill":
                    return context.ReadElement<GradientFillProperties>();
                case "pattFill":
                    return context.ReadElement<PatternFillProperties>();
                default:
                    return null;
            }
        }
	}
}
