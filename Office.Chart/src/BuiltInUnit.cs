/*
 * Holds a built-in display unit and reads and writes it as a "builtInUnit" element. Its val
 * attribute defaults to Thousands on both read and write.
 */
using Office.Core.Serialization;

namespace Office.Chart
{
	public class BuiltInUnit : Unit
	{
		public BuiltInUnit()
		{
		}	
		
		public BuiltInUnit( BuiltInUnitValue value )
		{
			Value = value;
		}			
	
		public BuiltInUnitValue Value { get { return _value; } set { _value = value; } }
	
		/// <summary>
		/// A new instance and an element without val both end up as Thousands.
		/// </summary>
		BuiltInUnitValue _value = BuiltInUnitValue.Thousands;

		internal override void ReadXmlCore( ReadContext context )
		{
			using ( var xmlContext = context.Read( "builtInUnit" ) )
			{
				Value = xmlContext.GetOptionalEnum( "val", BuiltInUnitValue.Thousands );
			}
		}

		internal override void WriteXmlCore( WriteContext context )
		{
			using ( var xmlContext = context.Write( "builtInUnit" ) )
			{
				xmlContext.SetOptionalEnum( "val", Value, BuiltInUnitValue.Thousands );
			}
		}		
	}
}
