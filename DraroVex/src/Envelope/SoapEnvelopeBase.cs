using System;
using System.Globalization;
using System.Text;

namespace DraroVex.Envelope
{
    /// <summary>
    /// Base of the envelope templates: collects the text that TransformText writes.
    /// </summary>
    public class SoapEnvelopeBase
    {
        private readonly StringBuilder _generationEnvironment = new StringBuilder();
        private readonly ToStringInstanceHelper _toStringHelper = new ToStringInstanceHelper();

        protected StringBuilder GenerationEnvironment
        {
            get { return _generationEnvironment; }
        }

        public ToStringInstanceHelper ToStringHelper
        {
            get { return _toStringHelper; }
        }

        public void Write(string textToAppend)
        {
            _generationEnvironment.Append(textToAppend);
        }

        /// <summary>
        /// Writes template values in the invariant culture, so numbers never take a local form.
        /// </summary>
        public class ToStringInstanceHelper
        {
            public string ToStringWithCulture(object objectToConvert)
            {
                if (objectToConvert == null)
                {
                    throw new ArgumentNullException("objectToConvert");
                }
                IConvertible convertible = objectToConvert as IConvertible;
                return convertible != null ? convertible.ToString(CultureInfo.InvariantCulture) : objectToConvert.ToString();
            }
        }
    }
}
