using System;
using System.Collections.Generic;
using System.Linq;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;
using WPFComponents.DecodingTool.Logic.Decoding.Models;

namespace WPFComponents.DecodingTool.Logic.Decoding
{
    /// <summary>
    /// The decoding functions that the catalog is given, and the decoding types of the database
    /// columns they work on. The databases are SQLite, so a column's declared type gets its
    /// decoding type by SQLite's type-affinity rules (INTEGER, TEXT, BLOB, REAL, NUMERIC); a column
    /// with no declared type has none.
    /// </summary>
    public class DecodingFunctionCatalog : IDecodingFunctionCatalog
    {
        private readonly IEnumerable<IExpressionDescriptor> _descriptors;

        public DecodingFunctionCatalog(IEnumerable<IExpressionDescriptor> descriptors)
        {
            if (descriptors == null)
            {
                throw new ArgumentNullException("descriptors");
            }
            _descriptors = descriptors.ToList();
        }

        public bool HasDecodingTypeForDataType(string dataType)
        {
            return !string.IsNullOrWhiteSpace(dataType);
        }

        public DecodingType GetDecodingTypeForDataType(string dataType)
        {
            if (!HasDecodingTypeForDataType(dataType))
            {
                throw new ArgumentException("No decoding type for a column without a declared type.", "dataType");
            }
            // The affinity rules, in SQLite's order.
            string type = dataType.ToUpperInvariant();
            if (type.Contains("INT"))
            {
                return DecodingType.Long;
            }
            if (type.Contains("CHAR") || type.Contains("CLOB") || type.Contains("TEXT"))
            {
                return DecodingType.String;
            }
            if (type.Contains("BLOB"))
            {
                return DecodingType.ByteArray;
            }
            if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB"))
            {
                return DecodingType.Double;
            }
            return DecodingType.Decimal;
        }

        public IEnumerable<IExpressionDescriptor> GetDecodingFunctionDescriptors()
        {
            return _descriptors;
        }

        /// <summary>
        /// A preview decodes one value: the functions offered are those that take a single input
        /// of the given type, each a new instance.
        /// </summary>
        public IEnumerable<DecodingFunction> GetDecodingFunctionsForPreview(DecodingType decodingType)
        {
            return _descriptors.Where(d => TakesSingleInputOf(d, decodingType))
                               .Select(d => d.CreateExpression())
                               .OfType<DecodingFunction>()
                               .ToList();
        }

        private static bool TakesSingleInputOf(IExpressionDescriptor descriptor, DecodingType decodingType)
        {
            var inputs = descriptor.InputParameterDescriptors == null ? new List<ParameterDescriptor>() : descriptor.InputParameterDescriptors.ToList();
            if (inputs.Count != 1)
            {
                return false;
            }
            DecodingType accepted = inputs[0].ParameterType;
            return decodingType == DecodingType.Custom ? accepted == DecodingType.Custom : (accepted & decodingType) == decodingType;
        }
    }
}
