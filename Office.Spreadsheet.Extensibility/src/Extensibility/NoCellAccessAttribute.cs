/*
 * Serves as its own converter provider and passes ICell values through unchanged as the result,
 * leaving any other value untouched.
 */
namespace Office.Spreadsheet.Extensibility
{
    using System;

    public class NoCellAccessAttribute : Attribute, IParameterConverter, IParameterConverterProvider
    {
        public IParameterConverter GetConverter()
        {
            return this;
        }

        public void Convert( ConversionData data )
        {
            if ( data.Value is ICell )
                data.Result = data.Value;
        }
    }
}
