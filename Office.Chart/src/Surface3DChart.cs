using System.Collections.Generic;
using Office.Core.Serialization;
namespace Office.Chart
{
	/// <summary>
	/// Defines a 3D surface chart and provides a set of helper methods and properties.
	/// </summary>
	public class Surface3DChart : SurfaceChartBase, I3DChart {
		Axis firstAxis;
		Axis secondAxis;
		Axis thirdAxis;
		
		#region Public Properties

		/// <summary>
		/// Gets or sets the first axis.
		/// </summary>
		/// <value>The first axis.</value>
		public Axis FirstAxis {
			get {
				return firstAxis;
			}
			set {
				firstAxis = value;
			}
		}

		/// <summary>
		/// Gets or sets the second axis.
		/// </summary>
		/// <value>The second axis.</value>
		public Axis SecondAxis {
			get {
				return secondAxis;
			}
			set {
				secondAxis = value;
			}
		}

		/// <summary>
		/// Gets or sets the third axis.
		/// </summary>
		/// <value>The third axis.</value>
		public Axis ThirdAxis {
			get {
				return thirdAxis;
			}
			set {
				thirdAxis = value;
			}
		}
		#endregion

		#region Overridden Protected Members

		/// <summary>
		/// Per the spec we do not have to verify the axes.
		/// </summary>
		protected override void VerifyAxes() { }

		#endregion

		#region Serialization

		internal override void ReadXmlCore(ReadContext context) {
			using (ReadContext c = context.Read("surface3DChart")) {
				ReadXmlBase(c);

				// Axis ids are resolved later through the resolver, so the three axes stay null
				// until it runs. The three axId elements map to the first, second and third axis
				// in document order.
				ReadContextData.GetAxisResolver(c).AddAction(
					c.ReadElementUIntegerAttribute("axId"),
					delegate(Axis a) { this.firstAxis = a; });
				ReadContextData.GetAxisResolver(c).AddAction(
					c.ReadElementUIntegerAttribute("axId"),
					delegate(Axis a) { this.secondAxis = a; });
				ReadContextData.GetAxisResolver(c).AddAction(
					c.ReadElementUIntegerAttribute("axId"),
					delegate(Axis a) { this.thirdAxis = a; });
			}
		}

		internal override void WriteXmlCore(WriteContext context) {
			using (WriteContext c = context.Write("surface3DChart")) {
				WriteXmlBase(c);
				// All three axes must be set before writing; a null axis throws here.
				c.WriteElementUIntegerAttribute("axId", FirstAxis.Id);
				c.WriteElementUIntegerAttribute("axId", SecondAxis.Id);
				c.WriteElementUIntegerAttribute("axId", ThirdAxis.Id);
			}
		}
		#endregion

		#region Internal Members
		/// <summary>
		/// The axes are yielded in the same order they are written, even if null.
		/// </summary>
		internal override IEnumerable<Axis> GetAxes() {
			yield return FirstAxis;
			yield return SecondAxis;
			yield return ThirdAxis;
		}
		#endregion
	}
}
