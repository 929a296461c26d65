namespace Office.Spreadsheet.Extensibility
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Category values are fixed integers, so reordering or renumbering members changes what stored
    /// or compared values mean.
    /// </summary>
    public enum BuiltInCategory
    {
        Math = 0,
        Financial = 1,
        Text = 2,
        DateTime = 3,
        Logical = 4,
    }

    /// <summary>
    /// ArgumentOrReference is 3, the bitwise union of ArgumentOnly (1) and ReferenceOnly (2), so it
    /// can be tested as a flag combination.
    /// </summary>
    public enum ReferenceOption
    {
        ArgumentOnly = 1,
        ReferenceOnly = 2,
        ArgumentOrReference = 3,
        ValueOnly = ArgumentOnly,
        IgnoreAll = ArgumentOrReference,
    }

    /// <summary>
    /// A single worksheet cell as seen by user functions; Value holds what the cell currently
    /// evaluates to, which may be an Error or null.
    /// </summary>
    public interface ICell
    {
        object Value { get; }

        IWorksheet Worksheet { get; }

        IRange ToRange();

        bool ContainsFunction( string p );

        object Info( string info_type );

        int ColumnIndex { get; }

        int RowIndex { get; }
    }

    public interface IFunctionLocalizer
    {
        string GetLocalName( string name );

        string GetGlobalName( string name );

        void Initialize( IEnumerable<string> globalNames );
    }

    public interface IParameterConverter
    {
        void Convert( ConversionData data );
    }

    public interface IParameterConverterProvider
    {
        IParameterConverter GetConverter();
    }

    /// <summary>
    /// A rectangular block of cells; the indexer takes row then column, in that order.
    /// </summary>
    public interface IRange
    {
        IEnumerable<ICell> GetNonEmptyCells();

        ICell FirstCell { get; }

        int ColumnSpan { get; }

        int RowSpan { get; }

        ICell this[int row, int column] { get; }

        int RowIndex { get; }

        int ColumnIndex { get; }

        int Areas { get; }

        IWorksheet Worksheet { get; }

        IRange GetRowRange( int index );

        IRange GetColumnRange( int index );
    }

    public interface IWorkbook
    {
        double DateTimeToDouble( DateTime dt );

        DateTime DoubleToDateTime( double d );
    }

    public interface IWorksheet
    {
        /// <summary>
        /// Converts a raw cell value to T using the worksheet's own coercion rules.
        /// </summary>
        T ChangeType<T>( object v );

        object Info( string type_text );

        object CreateHyperlink( string location, string friendly_name );

        object GetRange( string ref_text, bool A1 );

        IRange CreateRange( ICell cell1, ICell cell2 );

        IWorkbook Workbook { get; }

        object Address( int row_num, int column_num, int abs_num, bool A1, string sheet_text );

        ICell GetCell( int row, int column );
    }
}
