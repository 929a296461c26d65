/*
 * Serializes an effect that carries no data. Reading and writing only open and close an empty
 * alphaFloor element through the serialization context.
 */
namespace Office.Drawing
{
	public class AlphaFloorEffect: Effect
	{
		#region Protected Methods

		internal override void ReadXmlCore( Core.Serialization.ReadContext context)
		{
			using( Core.Serialization.ReadContext reader = context.Read("alphaFloor"))
			{
			}
		}

		internal override void WriteXmlCore( Core.Serialization.WriteContext context)
		{
			using( Core.Serialization.WriteContext writer = context.Write("alphaFloor"))
			{
			}
		}

		#endregion
	}
}
