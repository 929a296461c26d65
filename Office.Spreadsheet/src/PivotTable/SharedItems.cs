/*
 * Reads and writes the sharedItems XML element: a set of flags and value ranges describing a
 * field's values, followed by the item values themselves. ReadXml takes each attribute with a
 * default, parses the two optional dates, then reads child values until the context reports no
 * element name. WriteXml emits the same attributes in the same order with the same defaults, then
 * writes each collected item. The _items list carries the values from ReadXml to WriteXml; ReadXml
 * only appends, so reading twice into one instance keeps the earlier items.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
  internal class SharedItems : IOfficeXmlSerializable
  {
    #region IOfficeXmlSerializable
    const string XmlName = "sharedItems";
    bool _containsBlank;
    bool _containsDate;
    bool _containsInteger;
    bool _containsMixedTypes;
    bool _containsNonDate;
    bool _containsNumber;
    bool _containsSemiMixedTypes;
    bool _containsString;
    /// <summary>
    /// Stays null when the count attribute is absent; it is not checked against the number of items
    /// read.
    /// </summary>
    uint? _count;
    bool _longText;
    DateTime? _maxDate;
    double? _maxValue;
    DateTime? _minDate;
    double? _minValue;
    #endregion IOfficeXmlSerializable

    public void ReadXml( ReadContext context )
    {
      using( ReadContext sharedItemsContext = context.Read( XmlName ) )
      {
        // Three flags default to true (containsSemiMixedTypes, containsNonDate, containsString)
        // and the rest to false; these defaults match the ones passed in WriteXml, so a read value
        // is written back against the same default.
        _containsSemiMixedTypes = sharedItemsContext.GetOptionalBoolean( "containsSemiMixedTypes", 
          true );
        _containsNonDate = sharedItemsContext.GetOptionalBoolean( "containsNonDate", true );
        _containsDate = sharedItemsContext.GetOptionalBoolean( "containsDate", false );
        _containsString = sharedItemsContext.GetOptionalBoolean( "containsString", true );
        _containsBlank = sharedItemsContext.GetOptionalBoolean( "containsBlank", false );
        _containsMixedTypes = sharedItemsContext.GetOptionalBoolean( "containsMixedTypes", 
          false );
        _containsNumber = sharedItemsContext.GetOptionalBoolean( "containsNumber", false );
        _containsInteger = sharedItemsContext.GetOptionalBoolean( "containsInteger", false );
        _minValue = sharedItemsContext.GetOptionalDouble( "minValue" );
        _maxValue = sharedItemsContext.GetOptionalDouble( "maxValue" );
        // An absent date leaves the field null; text present but unparseable makes DateTime.Parse
        // throw FormatException.
        string minDateString = sharedItemsContext.GetOptionalString( "minDate" );
        if( minDateString != null )
          _minDate = DateTime.Parse( minDateString );
        else
          _minDate = null;
        string maxDateString = sharedItemsContext.GetOptionalString( "maxDate" );
        if( maxDateString != null )
          _maxDate = DateTime.Parse( maxDateString );
        else
          _maxDate = null;
        _count = sharedItemsContext.GetOptionalUInteger( "count" );
        _longText = sharedItemsContext.GetOptionalBoolean( "longText", false );
        // Each PivotTableValue.Read must move the context forward, or this loop would not end.
        while( sharedItemsContext.ReaderLocalName != null )
          _items.Add( PivotTableValue.Read( sharedItemsContext ) );
      } // using
    }

    public void WriteXml( WriteContext context )
    {
      using( WriteContext sharedItemsContext = context.Write( XmlName ) )
      {
        sharedItemsContext.SetOptionalBoolean( "containsSemiMixedTypes", 
          _containsSemiMixedTypes, true );
        sharedItemsContext.SetOptionalBoolean( "containsNonDate", _containsNonDate, true );
        sharedItemsContext.SetOptionalBoolean( "containsDate", _containsDate, false );
        sharedItemsContext.SetOptionalBoolean( "containsString", _containsString, true );
        sharedItemsContext.SetOptionalBoolean( "containsBlank", _containsBlank, false );
        sharedItemsContext.SetOptionalBoolean( "containsMixedTypes", _containsMixedTypes, 
          false );
        sharedItemsContext.SetOptionalBoolean( "containsNumber", _containsNumber, false );
        sharedItemsContext.SetOptionalBoolean( "containsInteger", _containsInteger, false );
        sharedItemsContext.SetOptionalDouble( "minValue", _minValue );
        sharedItemsContext.SetOptionalDouble( "maxValue", _maxValue );
        // Dates go out as XML date strings converted to UTC, and a null date writes no attribute.
        if( _minDate != null )
          sharedItemsContext.SetString( "minDate", XmlConvert.ToString( _minDate.Value, 
            XmlDateTimeSerializationMode.Utc ) );
        if( _maxDate != null )
          sharedItemsContext.SetString( "maxDate", XmlConvert.ToString( _maxDate.Value, 
            XmlDateTimeSerializationMode.Utc ) );
        sharedItemsContext.SetOptionalUInteger( "count", _count );
        sharedItemsContext.SetOptionalBoolean( "longText", _longText, false );
        // Items follow all attributes, in the order ReadXml added them.
        foreach( PivotTableValue item in _items )
          sharedItemsContext.WriteElement( item );
      } // using
    }

    public SharedItems()
    {
    }

    /// <summary>
    /// Filled only by ReadXml.
    /// </summary>
    readonly List<PivotTableValue> _items = new List<PivotTableValue>();
  } // class
} // namespace
