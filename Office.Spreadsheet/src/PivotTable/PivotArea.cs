/*
 * Holds the attributes, reference list and extension list of a pivotArea element and reads and
 * writes them through the public ReadXml and WriteXml methods. Reading overwrites every field and
 * uses defaults for absent attributes. WriteXml emits the same attributes in the same order with
 * matching defaults, so each default appears in both methods.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	internal class PivotArea :
		IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		private const string xmlName = "pivotArea";

		/// <summary>
		/// Starts as true to match the default used when reading and writing dataOnly, as _outline
		/// does for outline.
		/// </summary>
		private bool _dataOnly = true;
		private bool _outline = true;
		private Axis? _axis;
		private bool _cacheIndex;
		private bool _collapsedLevelsAreSubtotals;
		private ExtensionList _extLst;
		/// <summary>
		/// _field, _fieldPosition and _axis are nullable because their attributes are optional and
		/// have no default; _offset is kept as raw text.
		/// </summary>
		private int? _field;
		private uint? _fieldPosition;
		private bool _grandCol;
		private bool _grandRow;
		private bool _labelOnly;
		private string _offset;
		private List<PivotAreaReference> _references = new List<PivotAreaReference>();
		private PivotAreaType _type;

		public void ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read( xmlName ) )
			{
				_field = reader.GetOptionalInteger( "field" );
				_type = reader.GetOptionalEnum<PivotAreaType>( "type", PivotAreaType.Normal );
				_dataOnly = reader.GetOptionalBoolean( "dataOnly", true );
				_labelOnly = reader.GetOptionalBoolean( "labelOnly", false );
				_grandRow = reader.GetOptionalBoolean( "grandRow", false );
				_grandCol = reader.GetOptionalBoolean( "grandCol", false );
				_cacheIndex = reader.GetOptionalBoolean( "cacheIndex", false );
				_outline = reader.GetOptionalBoolean( "outline", true );
				_offset = reader.GetOptionalString( "offset" );
				_collapsedLevelsAreSubtotals = reader.GetOptionalBoolean( "collapsedLevelsAreSubtotals", false );
				_axis = reader.GetOptionalEnum<Axis>( "axis" );
				_fieldPosition = reader.GetOptionalUInteger( "fieldPosition" );
				// Clearing first means a repeated read replaces the earlier references instead of
				// appending to them.
				_references.Clear();
				_references.AddRange( reader.ReadOptionalListElement<PivotAreaReference>( "references", "reference" ) );
				_extLst = reader.ReadOptionalElement<ExtensionList>( "extLst" );
			}
		}

		public void WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write( xmlName ) )
			{
				writer.SetOptionalInteger( "field", _field );
				writer.SetOptionalEnum<PivotAreaType>( "type", _type, PivotAreaType.Normal );
				writer.SetOptionalBoolean( "dataOnly", _dataOnly, true );
				writer.SetOptionalBoolean( "labelOnly", _labelOnly, false );
				writer.SetOptionalBoolean( "grandRow", _grandRow, false );
				writer.SetOptionalBoolean( "grandCol", _grandCol, false );
				writer.SetOptionalBoolean( "cacheIndex", _cacheIndex, false );
				writer.SetOptionalBoolean( "outline", _outline, true );
				writer.SetOptionalString( "offset", _offset );
				writer.SetOptionalBoolean( "collapsedLevelsAreSubtotals", _collapsedLevelsAreSubtotals, false );
				writer.SetOptionalEnum<Axis>( "axis", _axis );
				writer.SetOptionalUInteger( "fieldPosition", _fieldPosition );

				// The references wrapper element is emitted only when the list has entries, so an
				// empty list writes no wrapper.
				if( _references.Count > 0 )
				{
					using( WriteContext referenceWriter = writer.Write( "references" ) )
						referenceWriter.WriteElements<PivotAreaReference>( _references );
				}
				// The extension list is written last, after the references, in the same order
				// ReadXml reads them.
				writer.WriteOptionalElement( _extLst );
			}
		}

		#endregion
	}
}
