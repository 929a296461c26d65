using System.Text;
using System.Xml;

namespace Utils.Data
{
    public static class XmlHelper
    {
        /// <summary>
        /// Drops every character that XML 1.0 does not allow (most control characters, lone
        /// surrogates, U+FFFE and U+FFFF), so the text can be written to an XML document.
        /// </summary>
        public static string StripInvalidCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (XmlConvert.IsXmlChar(c))
                {
                    sb.Append(c);
                }
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], c))
                {
                    sb.Append(c).Append(text[i + 1]);
                    i++;
                }
            }
            return sb.ToString();
        }
    }
}
