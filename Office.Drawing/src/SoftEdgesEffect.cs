using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Implements the Soft Edges Effect [ISO-29500-1:2008] §20.1.8.54
	/// Description
	/// This element specifies a soft edges effect which will be applied to the DrawingML object when rendering. 
	/// </summary>
	public class SoftEdgesEffect : Effect
	{
		#region Soft Edges Effect Attributes

		/// <summary>
		/// Radius kept as the raw integer from the "rad" attribute, with no unit conversion. Other
		/// classes here convert through EmuConverter.
		/// </summary>
		int rad;

		/// <summary>
		/// Gets or sets the [ISO-29500-1:2008] §20.1.10.46 ST_PositiveCoordinate, [ISO-29500-1:2008] §20.1.10.55 ST_Coordinate, and [ISO-29500-1:2008] §20.1.10.52 ST_PositiveFixedAngle type.
		/// How far should the border become transparent starting from the shape's actual border.
		/// A value of 2.5cm specifies that the border fades in/out 2.5 cm outside the actual shape outline.
		/// </summary>
		public int Radius
		{
			get { return rad; }
			set
			{
				rad = value;
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Read the soft edges effect from xml.
		/// </summary>
		/// <param name="context">ReadContext <see cref="Core.Serialization.ReadContext" />.</param>
		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext reader = context.Read("softEdge"))
			{
				// "rad" is required on read and always written, so a radius of 0 still appears in
				// the output.
				Radius = reader.GetInteger("rad");
			}
		}

		/// <summary>
		/// Write soft edges effect to xml.
		/// </summary>
		/// <param name="context">WriteContext <see cref="Core.Serialization.WriteContext" />.</param>
		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext writer = context.Write("softEdge"))
			{
				writer.SetInteger("rad", Radius);
			}
		}

		#endregion
	}
}
