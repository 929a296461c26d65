using System.Windows.Media;

namespace Office.Drawing
{
	using Office.Core.Serialization;

	/// <summary>
	/// Gamma transform with no data; the element is empty in both directions.
	/// </summary>
	class GammaTransform : ColorTransform
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using(var c = context.Read("gamma")) { }
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using(var c = context.Write("gamma")) { }
		}
	}
}
