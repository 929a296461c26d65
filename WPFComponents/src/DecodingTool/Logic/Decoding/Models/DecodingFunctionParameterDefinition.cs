using System.Diagnostics.CodeAnalysis;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// <para>Defines a function parameter.</para>
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1005")]
    public class DecodingFunctionParameterDefinition : DecodingExpressionDefinition
    {
        /// <summary>
        /// <para>Gets or sets the name of the function parameter.</para>
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// <para>Gets or sets the value of the function parameter.</para>
        /// </summary>
        public string ParameterValue { get; set; }
    }
}
