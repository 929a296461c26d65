using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Represents a transform that is based on a percentage.
	/// </summary>
	public abstract class PercentTransform : ColorTransform
	{
		#region Members of Office.Drawing.ColorTransform

		/// <summary>
		/// Raw attribute value in thousandths of a percent, stored unscaled.
		/// </summary>
		double val;

		/// <summary>
		/// The name of the element in Open XML.
		/// </summary>
		protected abstract string XmlName { get; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read(XmlName))
			{
				// "val" is read as a required attribute, unlike the optional reads elsewhere.
				Value = c.GetDouble("val");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write(XmlName))
			{
				c.SetDouble("val", Value);
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="PercentTransform"/> class.
		/// </summary>
		public PercentTransform()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PercentTransform"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public PercentTransform(double value)
		{
			this.val = value;
		}

		/// <summary>
		/// Get or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public double Value
		{
			get { return val; }
			set { val = value; }
		}

		/// <summary>
		/// Gets the ratio of this transformation.
		/// </summary>
		/// <value>The ratio.</value>
		public double Ratio
		{
			// Converts to a fraction. For example, 50000 gives 0.5 and 100000 gives 1.0.
			get { return (this.Value / 100000d); }
		}
	}
}
