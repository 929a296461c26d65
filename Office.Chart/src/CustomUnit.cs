using Office.Core.Serialization;

namespace Office.Chart
{
    /// <summary>
    /// Represents the unit used in the dispUnit object
    /// </summary>
	public class CustomUnit : Unit
	{
        /// <summary>
        /// Gets or sets the value of the dispUnit object
        /// </summary>
		public double Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Defaults to 1 until set or read from the file.
		/// </summary>
		double _value = 1;

		#region Serialization
		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext localContext = context.Read("custUnit"))
			{
				// The val attribute is read as required, with no fallback to the default of 1.
				Value = localContext.GetDouble("val");
			}
		}
		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext localContext = context.Write("custUnit"))
			{
				localContext.SetDouble("val",Value);
			}
		}
		#endregion Serialization
	}
}
