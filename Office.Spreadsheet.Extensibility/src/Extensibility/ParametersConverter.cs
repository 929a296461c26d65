/*
 * Builds the argument array used to invoke one user-defined spreadsheet function through
 * reflection, converting what the engine passes (plain values, cells, ranges, arrays, Missing)
 * into each parameter's declared type. Per-parameter metadata is read once from the MethodInfo and
 * then drives TransformParameters, which takes one of three routes: a leading params array takes
 * all arguments, a lone array parameter gets dedicated handling, and otherwise arguments map one
 * by one after an optional worksheet or cell context parameter. Most conversions go through the
 * parameter's IParameterConverter, or the canonical one, using a ConversionData, and resultOf
 * picks either the converted value or a fallback. Failures come back through the ref Error
 * argument with an early return, though several type mismatches throw instead.
 */
namespace Office.Spreadsheet.Extensibility
{
    using System.Reflection;
    using System;

    /// <summary>
    /// Maps engine arguments onto the parameters of one user method; parameter metadata is read by
    /// reflection on first use and cached.
    /// </summary>
    public sealed class ParametersConverter
    {
        private readonly MethodInfo _method;
        /// <summary>
        /// Stays null until ParameterData is first read, then holds one entry per declared
        /// parameter, in the order GetParameters returns them.
        /// </summary>
        private ParameterConversionData[] _parameterData;

        /// <summary>
        /// No metadata is read here, so a null method only fails when ParameterData is first read
        /// and GetParameters is called on it.
        /// </summary>
        public ParametersConverter( MethodInfo method )
        {
            this._method = method;
        }

        public MethodInfo Method
        {
            get { return _method; }
        }

        /// <summary>
        /// Built lazily and not synchronised, so concurrent first access may build the array more
        /// than once.
        /// </summary>
        internal ParameterConversionData[] ParameterData
        {
            get
            {
                if ( _parameterData == null )
                {
                    var parameters = Method.GetParameters();
                    _parameterData = new ParameterConversionData[parameters.Length];
                    for ( int i = 0; i < parameters.Length; i++ )
                    {
                        _parameterData[i] = new ParameterConversionData( parameters[i] );
                    }
                }
                return _parameterData;
            }
        }

        /// <summary>
        /// Returns the argument array for invoking the method; on a conversion failure it sets
        /// error and returns null or a partly filled array.
        /// </summary>
        internal object[] TransformParameters( ICell target, IWorksheet worksheet, IWorkbook workbook, object[] args, ref Error error )
        {
            // A method with no parameters gets an empty argument array whatever the engine passed,
            // so extra arguments are dropped without setting an error.
            if ( ParameterData.Length == 0 )
                return new object[0];

            // A params array as the first parameter absorbs every argument, so the whole list is
            // converted into that single array.
            if ( ParameterData[0].IsParams )
            {
                // A C# params array must be the last parameter, so on this route it is the only
                // one and the returned array always has exactly one element; no context parameter
                // is filled, and element types not listed below throw NotImplementedException
                // instead of setting an error.
                if ( ParameterData[0].ParameterType == typeof( double[] ) )
                {
                    return new object[]
                           {
                               toDoubleArray( args, workbook, worksheet, ref error, ParameterData[0].Converter,
                                              true )
                           };
                }
                else if ( ParameterData[0].ParameterType == typeof( object[] ) )
                {
                    // toObjectArray and toIntegerArray already wrap their result in a one-element
                    // array, so they are returned directly.
                    return toObjectArray( args, workbook, worksheet, ref error, ParameterData[0].Converter );
                }
                else if ( ParameterData[0].ParameterType == typeof( bool[] ) )
                {
                    return new object[]
                           {
                               toBooleanArray( args, workbook, worksheet, ref error, ParameterData[0].Converter )
                           };
                }
                else if ( ParameterData[0].ParameterType == typeof( int[] ) )
                {
                    // Every argument is read; a single argument that converts to Missing or any
                    // non-numeric value throws NotSupportedException instead of being skipped.
                    return toIntegerArray( args, workbook, worksheet, ref error, ParameterData[0].Converter );
                }
                else if ( ParameterData[0].ParameterType == typeof( Complex[] ) )
                {
                    // IsParams is always true on this route, so toArray reads every argument and
                    // expands any enumerable one into its elements.
                    return new object[]
                           {
                               toArray<Complex>( args, workbook, worksheet, ref error, ParameterData[0].Converter, ParameterData[0].IsParams )
                           };
                }
                else
                    throw new NotImplementedException();
            }
            else if ( ParameterData.Length == 1 )
            {
                // A single non-params parameter: the array types tested below take all arguments
                // at once, while other types, including int[] and every non-array type, fall
                // through to the general per-argument route.
                var type = ParameterData[0].ParameterType;

                if ( type.IsArray )
                {
                    if ( type == typeof( string[] ) )
                    {
                        // No converter is used here; cell arguments are replaced by their values
                        // and every other argument is turned into text.
                        return toStringArray( args );
                    }
                    if ( type == typeof( bool[] ) )
                    {
                        // The one-argument overload is used, so no converter runs and cells are
                        // not unwrapped; a cell or text argument makes toBoolean throw.
                        return toBooleanArray( args );
                    }
                    if ( type == typeof( double[] ) )
                    {
                        // With useBooleans false, a lone range is flattened to its numbers, while
                        // any other argument that is not a boxed double sets #VALUE and null is
                        // returned instead of an argument array; args {1.0, 2.0} give { double[]
                        // {1, 2} }.
                        return toDoubleArray( args, worksheet, ref error, false );
                    }

                    var elementType = type.GetElementType();
                    // Each argument is cast to IRange; a non-range argument throws
                    // InvalidCastException here.
                    if ( elementType != null && typeof( IRange ).IsAssignableFrom( elementType ) )
                    {
                        // For example, a method taking IRange[] called with two range arguments
                        // receives one array holding both ranges in argument order.
                        var ranges = new IRange[args.Length];
                        for ( int i = 0; i < ranges.Length; i++ )
                        {
                            ranges[i] = (IRange) args[i];
                        }

                        return new object[] { ranges };
                    }
                }
            }

            // A leading worksheet or cell context parameter is filled by the engine, so arguments
            // map from parameter index 1 onward; if both flags are set, the cell wins.
            int index = 0;
            // One slot per declared parameter; slots not reached before an early return stay null.
            object[] parameters = new object[ParameterData.Length];
            if ( ParameterData[0].IsWorksheetContext )
            {
                index = 1;
                parameters[0] = worksheet;
            }
            if ( ParameterData[0].IsCellContext )
            {
                index = 1;
                parameters[0] = target;
            }

            // Worked case: for (ICell cell, double x, double y = 2) with args {5.0}, index is 1,
            // parameter 1 reads args[0] = 5.0, and parameter 2 satisfies 2 >= 1 + 1, so it takes
            // its default of 2.
            for ( int i = index; i < ParameterData.Length; i++ )
            {
                // Parameters past the supplied arguments take the target cell, their default
                // value, or fail the call with a #VALUE error.
                if ( i >= args.Length + index )
                {
                    // A cell context parameter after the first is only filled with the target once
                    // the arguments run out; if an argument exists at its position, that argument
                    // is converted instead.
                    if ( ParameterData[i].IsCellContext )
                    {
                        parameters[i] = target;
                    }
                    else if ( ParameterData[i].HasDefaultValue )
                    {
                        parameters[i] = ParameterData[i].DefaultValue;
                    }
                    else
                    {
                        // The array returned here is partly filled, unlike the conversion-failure
                        // branches below, which return null.
                        error = Errors.ValueError;
                        return parameters;
                    }
                    continue;
                }

                // idx moves from parameter position to argument position by skipping the context
                // slot, if there is one.
                var idx = i - index;
                var obj = args[idx];
                var converter = ParameterData[i].Converter;

                // An explicitly omitted argument takes the declared default value.
                if ( obj is Missing )
                {
                    parameters[i] = ParameterData[i].DefaultValue;
                }
                else if ( ParameterData[i].ParameterType == typeof( System.Collections.Generic.IEnumerable<Complex> ) )
                {
                    // All arguments from idx onward are handed over, but toArray reads only the
                    // first unless the parameter is params, and the loop keeps going, so the next
                    // parameter still maps to the next argument.
                    var array = new object[args.Length - idx];
                    for ( int j = 0; j < array.Length; j++ )
                        array[j] = args[j + idx];

                    parameters[i] = toArray<Complex>( array, workbook, worksheet, ref error, ParameterData[i].Converter, ParameterData[i].IsParams );
                }
                else if ( ParameterData[i].ParameterType == typeof( double[] ) )
                {
                    var array = new object[args.Length - idx];
                    for ( int j = 0; j < array.Length; j++ )
                        array[j] = args[j + idx];

                    // For a non-params double[], only the argument at idx is read; a range or
                    // array argument there is expanded element by element, so one range fills the
                    // whole array.
                    parameters[i] = toDoubleArray( array, workbook, worksheet, ref error, ParameterData[i].Converter, ParameterData[i].IsParams );
                    // A params double array swallows all remaining arguments, so no later
                    // parameter can be filled.
                    if ( ParameterData[i].IsParams )
                        return parameters;
                }
                else if ( ParameterData[i].IsParams )
                {
                    if ( ParameterData[i].ParameterType == typeof( object[] ) )
                    {
                        // The remaining arguments are passed raw without any converter, so cells
                        // and Missing arrive unchanged; for (double a, params object[] rest) with
                        // args {1.0, "x", cell}, rest is {"x", cell}.
                        var list = new System.Collections.Generic.List<object>();
                        for ( int j = idx; j < args.Length; j++ )
                        {
                            list.Add( args[j] );
                        }
                        var array = new object[list.Count];
                        list.CopyTo( array );

                        parameters[i] = array;
                        return parameters;
                    }
                    else
                        throw new NotImplementedException();
                }
                else if ( ParameterData[i].ParameterType == typeof( double ) ||
                    ParameterData[i].ParameterType == typeof( Int32 ) )
                {
                    // The converter is told the exact target type, double or Int32, so it can
                    // produce a boxed value of that type; an argument 3.0 for an int parameter
                    // depends on the converter to become 3.
                    var data = new ConversionData( workbook, worksheet, obj, ParameterData[i].ParameterType );
                    converter.Convert( data );
                    // Only a successful conversion replaces the value; otherwise the argument, or
                    // its cell's value, is passed through and must match the parameter type.
                    Object result = resultOf( data );
                    error = data.Error;
                    // Error is assigned on every parameter, so a later successful conversion
                    // clears an earlier null error value.
                    if ( data.Error != null )
                        return null;
                    parameters[i] = result;
                }
                else if ( ParameterData[i].ParameterType == typeof( String ) )
                {
                    // Takes the same steps as the numeric branch, with typeof(String) as the
                    // target.
                    var data = new ConversionData( workbook, worksheet, obj, ParameterData[i].ParameterType );
                    converter.Convert( data );
                    Object result = resultOf( data );
                    error = data.Error;
                    if ( data.Error != null )
                        return null;
                    parameters[i] = result;
                }
                else
                {
                    // Every other type, including int[] as the only non-params parameter and ICell
                    // or IRange parameters, goes through the converter with its own declared type.
                    var data = new ConversionData( workbook, worksheet, obj, ParameterData[i].ParameterType );
                    converter.Convert( data );
                    Object result = resultOf( data );
                    error = data.Error;
                    if ( data.Error != null )
                        return null;
                    parameters[i] = result;
                }
            }

            return parameters;
        }

        /// <summary>
        /// A single range argument is flattened to its non-empty numeric cells, skipping text,
        /// booleans and nulls; the first Error cell aborts the call.
        /// </summary>
        static object[] toDoubleArray( object[] args, IWorksheet worksheet, ref Error error, Boolean useBooleans )
        {
            // Only exactly one IRange argument is flattened; a range passed together with other
            // arguments goes to the branch below and fails with #VALUE, because a range is not a
            // double.
            if ( args.Length == 1 && args[0] is IRange )
            {
                var range = (IRange) args[0];
                var list = new System.Collections.Generic.List<double>();
                foreach ( var cell in range.GetNonEmptyCells() )
                {
                    if ( cell.Value is Error )
                    {
                        error = (Error) cell.Value;
                        return null;
                    }
                    if ( !( cell.Value is String ) && !( cell.Value is bool ) && cell.Value != null )
                        list.Add( toDouble( cell.Value ) );
                }
                // A range with no numeric cells gives an empty array, not an error.
                var city = new double[list.Count];
                list.CopyTo( city );
                return new object[] { city };
            }
            else
            {
                // Otherwise each argument must be a double; with useBooleans, numeric text and
                // booleans are also accepted, with true becoming 1.0.
                var city = new double[args.Length];
                for ( int i = 0; i < city.Length; i++ )
                {
                    if ( !(args[i] is double) )
                    {
                        if ( useBooleans )
                        {
                            Double value;
                            // Double.TryParse without a format provider uses the current culture,
                            // unlike the invariant-culture parse in ComplexParser, so the same
                            // text can give different numbers on different machines.
                            if ( args[i] is string && Double.TryParse( (string) args[i], out value ) )
                            {
                                city[i] = value;
                                continue;
                            }
                            if ( args[i] is bool )
                            {
                                city[i] = Convert.ToDouble( (bool) args[i] );
                                continue;
                            }
                        }

                        // Any other argument, including a cell, null or Missing, fails the whole
                        // array; with useBooleans false this covers text and booleans too.
                        error = Errors.ValueError;
                        return null;
                    }

                    city[i] = (double) args[i];
                }

                return new object[] { city };
            }
        }

        /// <summary>
        /// Converts arguments into a T array, expanding any enumerable argument into its elements;
        /// without isParams only the first argument is read.
        /// </summary>
        static T[] toArray<T>( object[] args, IWorkbook workbook, IWorksheet worksheet, ref Error error, IParameterConverter converter
            , Boolean isParams )
        {
            // With no converter attached, the shared canonical converter is used.
            if ( converter == null )
                converter = CanonicalArgumentConverter.Instance;

            var list = new System.Collections.Generic.List<T>();
            var first = false;
            foreach ( var arg in args )
            {
                // first turns true after the first argument, so without isParams only args[0] is
                // read: args {array, 5.0} yield just the array's elements.
                if ( first && !isParams )
                    break;
                first = true;
                // Strings are IEnumerable<char>, not IEnumerable<object>, so text is not split
                // into characters, while an IArray argument implements IEnumerable<object> and is
                // expanded.
                if ( arg is System.Collections.Generic.IEnumerable<object> )
                {
                    var argList = (System.Collections.Generic.IEnumerable<object>) arg;
                    foreach ( var obj in argList )
                    {
                        var conversionData = new ConversionData( workbook, worksheet, obj, typeof( T ) );
                        converter.Convert( conversionData );
                        object convertedArg = resultOf( conversionData );
                        // Conversion errors are copied out and end the call.
                        error = conversionData.Error;
                        // For elements, error is checked before Ignore, so an element with an
                        // error fails the call even when it would be ignored; the single-argument
                        // branch below checks Ignore first, so an ignored argument's error is
                        // never read and error keeps its previous value.
                        if ( error != null )
                            return null;
                        // Elements are cast straight to T with no Missing test, so a converted
                        // value that is not a T throws InvalidCastException, since a cast from
                        // object never uses user-defined conversions.
                        if ( !conversionData.Ignore )
                            list.Add( (T) convertedArg );

                    }
                }
                else
                {
                    var conversionData = new ConversionData( workbook, worksheet, arg, typeof( T ) );
                    converter.Convert( conversionData );
                    object convertedArg = resultOf( conversionData );
                    if ( !conversionData.Ignore )
                    {
                        error = conversionData.Error;
                        if ( error != null )
                            return null;
                        // Values still not of type T throw, except Missing, which is dropped.
                        if ( convertedArg is T )
                            list.Add( (T) convertedArg );
                        else if ( !( convertedArg is Missing ) )
                            throw new NotSupportedException();
                    }
                }
            }

            // No arguments, or only ignored ones, give an empty array rather than null.
            var city = new T[list.Count];
            list.CopyTo( city );
            return city;
        }

        /// <summary>
        /// Same shape as toArray but specialised for doubles; boxed ints are widened so an int
        /// result is accepted.
        /// </summary>
        static double[] toDoubleArray( object[] args, IWorkbook workbook, IWorksheet worksheet, ref Error error,
            IParameterConverter converter, Boolean isParams )
        {
            if ( converter == null )
                converter = CanonicalArgumentConverter.Instance;

            var list = new System.Collections.Generic.List<Double>();
            bool first = false;
            foreach ( var arg in args )
            {
                if ( first && !isParams )
                    break;
                first = true;
                if ( arg is System.Collections.Generic.IEnumerable<object> )
                {
                    var argList = (System.Collections.Generic.IEnumerable<object>) arg;
                    foreach ( var obj in argList )
                    {
                        var conversionData = new ConversionData( workbook, worksheet, obj, typeof( Double ) );
                        converter.Convert( conversionData );
                        object convertedArg = resultOf( conversionData );
                        error = conversionData.Error;
                        if ( conversionData.Error != null )
                            return null;
                        // Elements are unboxed directly as double, so a boxed int element throws
                        // InvalidCastException, whereas single arguments are widened first in the
                        // branch below.
                        if ( !conversionData.Ignore )
                            list.Add( (double) convertedArg );
                    }
                }
                else
                {
                    var conversionData = new ConversionData( workbook, worksheet, arg, typeof( Double ) );
                    converter.Convert( conversionData );
                    object convertedArg = resultOf( conversionData );
                    if ( !conversionData.Ignore )
                    {
                        error = conversionData.Error;
                        if ( error != null )
                            return null;
                        // A converter result of boxed 3 becomes 3.0 here and is accepted.
                        if ( convertedArg is Int32 )
                            convertedArg = (double) (Int32) convertedArg;
                        if ( convertedArg is double )
                        {
                            list.Add( (double) convertedArg );
                        }
                        else if ( !( convertedArg is Missing ) )
                            throw new NotSupportedException();
                    }
                }
            }

            var city = new Double[list.Count];
            list.CopyTo( city );
            return city;
        }

        /// <summary>
        /// Integers are routed through double and truncated toward zero, so 2.9 becomes 2; nested
        /// elements must already convert to int.
        /// </summary>
        static object[] toIntegerArray( object[] args, IWorkbook workbook, IWorksheet worksheet, ref Error error,
            IParameterConverter converter )
        {
            if ( converter == null )
                converter = CanonicalArgumentConverter.Instance;

            // There is no isParams check, so every argument is read.
            var list = new System.Collections.Generic.List<Int32>();
            foreach ( var arg in args )
            {
                if ( arg is System.Collections.Generic.IEnumerable<object> )
                {
                    var argList = (System.Collections.Generic.IEnumerable<object>) arg;
                    foreach ( var obj in argList )
                    {
                        var conversionData = new ConversionData( workbook, worksheet, obj, typeof( Int32 ) );
                        converter.Convert( conversionData );
                        object convertedArg = resultOf( conversionData );
                        error = conversionData.Error;
                        if ( conversionData.Error != null )
                            return null;
                        // Elements are unboxed directly as int, so a boxed double element throws
                        // InvalidCastException.
                        if ( !conversionData.Ignore )
                            list.Add( (int) convertedArg );
                    }
                }
                else
                {
                    var conversionData = new ConversionData( workbook, worksheet, arg, typeof( Int32 ) );
                    converter.Convert( conversionData );
                    object convertedArg = resultOf( conversionData );
                    if ( !conversionData.Ignore )
                    {
                        error = conversionData.Error;
                        if ( error != null )
                            return null;
                        // Worked values: boxed 2 becomes 2.0 and then 2, and -2.9 becomes -2; a
                        // Missing result is not excused here and throws NotSupportedException.
                        if ( convertedArg is Int32 )
                            convertedArg = (double) (Int32) convertedArg;
                        if ( convertedArg is double )
                        {
                            list.Add( (Int32) (double) convertedArg );
                        }
                        else
                            throw new NotSupportedException();
                    }
                }
            }

            var city = new Int32[list.Count];
            list.CopyTo( city );
            // Wrapped already, so TransformParameters returns this as the complete argument array.
            return new object[] { city };
        }

        /// <summary>
        /// Keeps every converted value, including Missing, unless the converter marks it to be
        /// ignored.
        /// </summary>
        static object[] toObjectArray( object[] args, IWorkbook workbook, IWorksheet worksheet, ref Error error,
            IParameterConverter converter )
        {
            if ( converter == null )
                converter = CanonicalArgumentConverter.Instance;

            var list = new System.Collections.Generic.List<object>();
            foreach ( var arg in args )
            {
                if ( arg is System.Collections.Generic.IEnumerable<object> )
                {
                    var argList = (System.Collections.Generic.IEnumerable<object>) arg;
                    foreach ( var obj in argList )
                    {
                        var conversionData = new ConversionData( workbook, worksheet, obj, typeof( Object ) );
                        converter.Convert( conversionData );
                        object convertedArg = resultOf( conversionData );
                        error = conversionData.Error;
                        if ( conversionData.Error != null )
                            return null;
                        if ( !conversionData.Ignore )
                            list.Add( (object) convertedArg );
                    }
                }
                else
                {
                    var conversionData = new ConversionData( workbook, worksheet, arg, typeof( Object ) );
                    converter.Convert( conversionData );
                    object convertedArg = resultOf( conversionData );
                    if ( !conversionData.Ignore )
                    {
                        error = conversionData.Error;
                        if ( error != null )
                            return null;
                        // Missing reaches the list whenever the converter neither ignores it nor
                        // reports an error.
                        list.Add( convertedArg );
                    }
                }
            }

            var city = new Object[list.Count];
            list.CopyTo( city );
            // Wrapped already, so the caller returns it directly as the argument array.
            return new object[] { city };
        }

        /// <summary>
        /// The converted value must be a boxed bool, or the cast throws InvalidCastException.
        /// </summary>
        static bool[] toBooleanArray( object[] args, IWorkbook workbook, IWorksheet worksheet, ref Error error,
            IParameterConverter converter )
        {
            if ( converter == null )
                converter = CanonicalArgumentConverter.Instance;

            // Every argument is read; a converted Missing or non-bool value throws
            // InvalidCastException when unboxed as Boolean.
            var list = new System.Collections.Generic.List<Boolean>();
            foreach ( var arg in args )
            {
                if ( arg is System.Collections.Generic.IEnumerable<object> )
                {
                    var argList = (System.Collections.Generic.IEnumerable<object>) arg;
                    foreach ( var obj in argList )
                    {
                        var conversionData = new ConversionData( workbook, worksheet, obj, typeof( Boolean ) );
                        converter.Convert( conversionData );
                        object convertedArg = resultOf( conversionData );
                        error = conversionData.Error;
                        if ( conversionData.Error != null )
                            return null;
                        if ( !conversionData.Ignore )
                            list.Add( (Boolean) convertedArg );
                    }
                }
                else
                {
                    var conversionData = new ConversionData( workbook, worksheet, arg, typeof( Boolean ) );
                    converter.Convert( conversionData );
                    object convertedArg = resultOf( conversionData );
                    if ( !conversionData.Ignore )
                    {
                        error = conversionData.Error;
                        if ( error != null )
                            return null;
                        list.Add( (Boolean) convertedArg );
                    }
                }
            }

            var city = new Boolean[list.Count];
            list.CopyTo( city );
            // Returned bare; TransformParameters wraps it in a one-element argument array.
            return city;
        }

        /// <summary>
        /// The converted value; else the argument, or the value of a cell that the parameter
        /// type can't take.
        /// </summary>
        static object resultOf( ConversionData data )
        {
            if ( data.Successful )
                return data.Result;
            var cell = data.Value as ICell;
            // Example: a failed conversion of a cell to typeof(double) gives the cell's Value,
            // while for typeof(object) or typeof(ICell) IsInstanceOfType is true and the cell
            // itself is returned.
            return cell != null && !data.TargetType.IsInstanceOfType( cell ) ? cell.Value : data.Value;
        }

        /// <summary>
        /// Only doubles and ints are accepted; Error and other types throw, so callers must filter
        /// them first.
        /// </summary>
        static double toDouble( object p )
        {
            if ( p is double )
                return (double) p;
            // An int widens exactly to double, so 7 returns 7.0.
            if ( p is int )
                return ( (int) p );
            if ( p is Error )
                throw new NotSupportedException();
            throw new NotImplementedException();
        }

        /// <summary>
        /// No converter runs; the result is wrapped as the single argument, so {null, 0.0, 2.5,
        /// true} becomes { bool[] {false, false, true, true} }.
        /// </summary>
        static object[] toBooleanArray( object[] args )
        {
            Boolean[] result = new Boolean[args.Length];
            for ( int i = 0; i < args.Length; i++ )
            {
                result[i] = toBoolean( args[i] );
            }
            return new object[] { result };
        }

        /// <summary>
        /// Null counts as false and any non-zero double as true; text and other types throw.
        /// </summary>
        static bool toBoolean( object p )
        {
            if ( p == null )
                return false;
            if ( p is bool )
                return (bool) p;
            if ( p is double )
                return (double) p != 0;

            // A plain Exception is thrown here rather than a spreadsheet Error being set, so the
            // caller sees an exception for cells, text or Missing.
            throw new Exception( "unable to convert to bool" );
        }

        /// <summary>
        /// Cells are replaced by their values; null values leave a null string entry rather than an
        /// empty one.
        /// </summary>
        static object[] toStringArray( object[] args )
        {
            // One entry per argument, so positions match the arguments even where an entry stays
            // null.
            string[] result = new string[args.Length];
            for ( int i = 0; i < args.Length; i++ )
            {
                var obj = args[i];
                if ( obj is ICell )
                    obj = ( (ICell) obj ).Value;
                // Doubles are formatted by their own ToString, which follows the current culture.
                if ( obj != null )
                    result[i] = obj.ToString();
            }

            return new object[] { result };
        }
    }
}
