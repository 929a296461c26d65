using System;
using System.Collections.Generic;
using System.Linq;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;
using WPFComponents.DecodingTool.Logic.Decoding.Models;

namespace WPFComponents.DecodingTool.Logic.Decoding
{
    /// <summary>
    /// The decoding functions of the tool, each with a fixed Id so that a saved decoding finds its
    /// functions again.
    /// </summary>
    public class DecodingFunctionBuilder : IDecodingFunctionBuilder
    {
        public IEnumerable<IExpressionDescriptor> BuildDecodingFunctionDescriptors()
        {
            return new IExpressionDescriptor[]
            {
                new FunctionDescriptor<UnixTimeFunction>(
                    d => new UnixTimeFunction(d),
                    new[] { new PropertyDescriptor<UnixTimeFunction>(f => f.Format, "Format", "How the date is written") },
                    new[] { new ParameterDescriptor(DecodingType.Int | DecodingType.Long, false, "Seconds", "Seconds since 1970-01-01 UTC") },
                    new ParameterDescriptor(DecodingType.DateTime, false, "Date", "The date and time, UTC"),
                    "Unix time", "An integer as a Unix time", category: "Date and time")
                { Id = new Guid("2f0d6b8e-4c1a-4f57-9a51-6d8f3b0c7e11") },
                new FunctionDescriptor<TextFunction>(
                    d => new TextFunction(d),
                    new[] { new PropertyDescriptor<TextFunction>(f => f.EncodingName, "Encoding", "The encoding of the text") },
                    new[] { new ParameterDescriptor(DecodingType.ByteArray, false, "Bytes", "The bytes of the text") },
                    new ParameterDescriptor(DecodingType.String, false, "Text", "The text"),
                    "Text", "Bytes as text", category: "Text")
                { Id = new Guid("8a3e51c2-0b7d-4e69-b2f4-19c6d5a0e873") }
            };
        }

        /// <summary>
        /// The functions that decode the value.
        /// </summary>
        public IEnumerable<DecodingFunction> BuildDecodingFunctionsForPreview(string value)
        {
            return BuildDecodingFunctionDescriptors().Select(d => (DecodingFunction) d.CreateExpression()).Where(f => Decodes(f, value)).ToList();
        }

        private static bool Decodes(DecodingFunction function, string value)
        {
            try
            {
                function.Evaluate(value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
