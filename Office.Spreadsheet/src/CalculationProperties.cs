/*
 * Holds a workbook's calculation settings and moves them to and from a calcPr element through
 * explicit IOfficeXmlSerializable members, so ReadXml and WriteXml can be reached only through
 * that interface. ReadXml overwrites every setting from the element's attributes. WriteXml emits
 * the same attribute names with the same default values, so a read default and its write default
 * must be changed together. Each public property passes straight through to its field, with no
 * checks on range or consistency.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	public class CalculationProperties :
		IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		/// <summary>
		/// calcId is the only attribute read with a non-optional getter. Every other one falls back
		/// to its stated default when absent, so a read resets all fields, not just those present.
		/// concurrentManualCount has no default and is kept in a nullable field.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read( "calcPr" ) )
			{
				calcId = reader.GetInteger( "calcId" );
				calcMode = reader.GetOptionalEnum<CalculationMode>( "calcMode", CalculationMode.Automatic );
				fullCalcOnLoad = reader.GetOptionalBoolean( "fullCalcOnLoad", false );
				RefMode = reader.GetOptionalEnum<ReferenceMode>( "refMode", ReferenceMode.A1 );
				iterate = reader.GetOptionalBoolean( "iterate", false );
				iterateCount = reader.GetOptionalInteger( "iterateCount", 100 );
				IterateDelta = reader.GetOptionalDouble( "iterateDelta", 0.001 );
				fullPrecision = reader.GetOptionalBoolean( "fullPrecision", true );
				calcCompleted = reader.GetOptionalBoolean( "calcCompleted", true );
				calcOnSave = reader.GetOptionalBoolean( "calcOnSave", true );
				concurrentCalc = reader.GetOptionalBoolean( "concurrentCalc", true );
				ConcurrentManualCount = reader.GetOptionalUIntegerAsInteger( "concurrentManualCount" );
				ForceFullCalc = reader.GetOptionalBoolean( "forceFullCalc", false );
			}
		}

		/// <summary>
		/// Writes the attributes in the order ReadXml reads them. The last argument of each
		/// optional setter is the value ReadXml also uses as its default, such as 100 for
		/// iterateCount and 0.001 for iterateDelta.
		/// </summary>
		void IOfficeXmlSerializable.WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write( "calcPr" ) )
			{
				writer.SetInteger( "calcId", calcId );
				writer.SetOptionalEnum<CalculationMode>( "calcMode", calcMode, CalculationMode.Automatic );
				writer.SetOptionalBoolean( "fullCalcOnLoad", fullCalcOnLoad, false );
				writer.SetOptionalEnum<ReferenceMode>( "refMode", RefMode, ReferenceMode.A1 );
				writer.SetOptionalBoolean( "iterate", iterate, false );
				writer.SetOptionalInteger( "iterateCount", iterateCount, 100 );
				writer.SetOptionalDouble( "iterateDelta", IterateDelta, 0.001 );
				writer.SetOptionalBoolean( "fullPrecision", fullPrecision, true );
				writer.SetOptionalBoolean( "calcCompleted", calcCompleted, true );
				writer.SetOptionalBoolean( "calcOnSave", calcOnSave, true );
				writer.SetOptionalBoolean( "concurrentCalc", concurrentCalc, true );
				writer.SetOptionalUIntegerAsInteger( "concurrentManualCount", ConcurrentManualCount );
				writer.SetOptionalBoolean( "forceFullCalc", ForceFullCalc, false );
			}
		}

		#endregion

		private bool forceFullCalc;

		public bool ForceFullCalc
		{
			get { return forceFullCalc; }
			set { forceFullCalc = value; }
		}

		/// <summary>
		/// Nullable because the concurrentManualCount attribute is optional and has no default
		/// value.
		/// </summary>
		private int? concurrentManualCount;

		public int? ConcurrentManualCount
		{
			get { return concurrentManualCount; }
			set { concurrentManualCount = value; }
		}

		private bool concurrentCalc = true;

		public bool ConcurrentCalc
		{
			get { return concurrentCalc; }
			set { concurrentCalc = value; }
		}

		private bool calcOnSave = true;

		public bool CalcOnSave
		{
			get { return calcOnSave; }
			set { calcOnSave = value; }
		}

		private bool calcCompleted = true;

		public bool CalcCompleted
		{
			get { return calcCompleted; }
			set { calcCompleted = value; }
		}

		private bool fullPrecision = true;

		public bool FullPrecision
		{
			get { return fullPrecision; }
			set { fullPrecision = value; }
		}

		private double iterateDelta = 0.001;

		public double IterateDelta
		{
			get { return iterateDelta; }
			set { iterateDelta = value; }
		}

		/// <summary>
		/// Backs IterationCount but is serialized as the iterateCount attribute; its initial value
		/// of 100 matches the read and write default.
		/// </summary>
		private int iterateCount = 100;

		public int IterationCount
		{
			get { return iterateCount; }
			set { iterateCount = value; }
		}

		private bool iterate;

		public bool Iterate
		{
			get { return iterate; }
			set { iterate = value; }
		}

		private ReferenceMode refMode;

		public ReferenceMode RefMode
		{
			get { return refMode; }
			set { refMode = value; }
		}

		private bool fullCalcOnLoad;

		public bool FullCalcOnLoad
		{
			get { return fullCalcOnLoad; }
			set { fullCalcOnLoad = value; }
		}

		private CalculationMode calcMode;

		public CalculationMode CalculationMode
		{
			get { return calcMode; }
			set { calcMode = value; }
		}

		private int calcId;

		public int CalcId
		{
			get { return calcId; }
			set { calcId = value; }
		}
	}
}
