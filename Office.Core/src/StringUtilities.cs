/*
 * Pretty-prints XML. It parses the string, saves it through an XmlTextWriter that indents by two
 * spaces, and removes a UTF-16 XML declaration from the output. Any exception, including malformed
 * input, returns the input unchanged.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;

namespace Office.Core
{
    static class StringUtilities
    {
        public static string NiceXml(string xml)
        {
            try
            {
                XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xml);

                StringBuilder sb = new System.Text.StringBuilder();
                StringWriter sw = new System.IO.StringWriter(sb);
                XmlTextWriter xtw = new XmlTextWriter(sw);
                xtw.Indentation = 2;
                xtw.IndentChar = ' ';
                xtw.Formatting = System.Xml.Formatting.Indented;
                doc.Save(xtw);
                return sb.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
            }
            catch
            {
                return xml;
            }
        }
    }
}
