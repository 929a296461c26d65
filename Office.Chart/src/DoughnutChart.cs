using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Chart.Internals;

namespace Office.Chart {
	/// <summary>
	/// Defines a doughnut chart and provides a list of helper methods and properties.
	/// </summary>
	public class DoughnutChart : PieChartBase {
		int firstSliceAngle;
		/// <summary>
		/// The default hole size of 10 matches the default used on read and write, so it is omitted
		/// from the XML when unchanged.
		/// </summary>
		int holeSize = 10;

		#region Public Properties

		/// <summary>
		/// Gets or sets the first slice angle.
		/// </summary>
		/// <value>The first slice angle.</value>
		public int FirstSliceAngle {
			get { return firstSliceAngle; }
			set {
				firstSliceAngle = value;
			}
		}

		/// <summary>
		/// Gets or sets the hole size.
		/// </summary>
		/// <value>The hole size.</value>
		public int HoleSize {
			get { return holeSize; }
			set { holeSize = value; }
		}
		#endregion

		/// <summary>
		/// As defined in the specification, there are no axes in the default DoughnutChart.
		/// </summary>
		protected override void VerifyAxes() {

		}
		internal override void ReadXmlCore(ReadContext context) {
			using (ReadContext c = context.Read("doughnutChart")) {
				ReadXmlBase(c);

				// A missing firstSliceAng reads as 0, and a value of 0 is not written back.
				FirstSliceAngle = c.ReadOptionalElementIntegerAttribute("firstSliceAng", 0);
				// Neither value is range-checked on read or when set.
				holeSize = c.ReadOptionalElementIntegerAttribute("holeSize", 10);

				this.Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		internal override void WriteXmlCore(WriteContext context) {
			using (WriteContext c = context.Write("doughnutChart")) {
				WriteXmlBase(c);

				c.WriteOptionalElementIntegerAttribute("firstSliceAng", FirstSliceAngle, 0);
				c.WriteOptionalElementIntegerAttribute("holeSize", holeSize, 10);
				c.WriteOptionalElement((IOfficeXmlSerializable)Extension);
			}
		}

		/// <summary>
		/// A doughnut chart has no axes, so this yields an empty sequence.
		/// </summary>
		internal override IEnumerable<Axis> GetAxes() {
			yield break;
		}
	}
}
