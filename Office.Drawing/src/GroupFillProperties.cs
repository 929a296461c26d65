/*
 * Defines the fill-related types for this file. GroupFillProperties carries no data: it
 * round-trips as an empty grpFill element and its ToBrush returns null. FillOverlayEffect stores a
 * blend mode attribute and one fill child inside a fillOverlay element. FillStyleList is declared
 * with no members.
 */
using Office.Core.Serialization;
using System.Windows.Media;

namespace Office.Drawing
{
	internal class GroupFillProperties : FillProperties
	{
		#region Protected Methods

		/// <summary>
		/// The shape takes the fill of its group, so it has no brush of its own.
		/// </summary>
		internal override Brush ToBrush(ColorScheme colorScheme)
		{
			return null;
		}

		internal override void ReadXmlCore( ReadContext context)
		{
			using( context.Read( "grpFill" ) )
			{
			}
		}

		internal override void WriteXmlCore( WriteContext context)
		{
			using( context.Write( "grpFill" ) )
			{
			}
		}

		#endregion
	}

	class FillStyleList
	{
		
	}
}

namespace Office.Drawing
{
	public class FillOverlayEffect: Effect
	{
		#region Public Properties
		BlendMode blend;
		FillProperties fillProperties;

		public FillProperties FillProperties
		{
			get { return fillProperties; }
			set { fillProperties = value; }
		}

		public BlendMode Blend
		{
			get { return blend; }
			set { blend = value; }
		}

		#endregion

		#region Protected Methods

		internal override void ReadXmlCore( Core.Serialization.ReadContext context)
		{
			using( Core.Serialization.ReadContext reader = context.Read("fillOverlay"))
			{
				// blend is read with GetEnum and no default, unlike the optional reads elsewhere.
				// The fill child is read after it through FillProperties.ReadFillProperties.
				Blend = reader.GetEnum<BlendMode>("blend");
				this.FillProperties = FillProperties.ReadFillProperties(reader);
			}
		}

		internal override void WriteXmlCore( Core.Serialization.WriteContext context)
		{
			using( Core.Serialization.WriteContext writer = context.Write("fillOverlay"))
			{
				writer.SetEnum("blend", Blend);
				writer.WriteElement(FillProperties);
			}
		}

		#endregion
	}
}
