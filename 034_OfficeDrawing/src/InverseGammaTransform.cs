using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Inverse gamma transform carries no value; it round-trips as an empty "invGamma" element.
	/// </summary>
	class InverseGammaTransform : ColorTransform
	{
		#region ColorTransform implementation

		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("invGamma"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("invGamma"))
			{
			}
		}

		#endregion

	}
}
