using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines a function.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1005")]
    [ContentProperty("ExpressionDefinitions")]
    public class DecodingFunctionDefinition : DecodingExpressionDefinition
    {
        /// <summary>
        /// <para>Gets or sets the function descriptor identifier.</para>
        /// </summary>
        public Guid FunctionDescriptorId { get; set; }

        /// <summary>
        /// <para>Gets or sets a collection of expression definitions.</para>
        /// </summary>
        public IEnumerable<DecodingExpressionDefinition> ExpressionDefinitions { get; set; }
    }
}
