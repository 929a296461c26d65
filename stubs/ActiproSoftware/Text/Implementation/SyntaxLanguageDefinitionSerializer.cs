// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;
using System.IO;
using System.Xml;

namespace ActiproSoftware.Text.Implementation
{
    /// <summary>
    /// Reads a language definition (.langdef): a LanguageDefinition element whose LanguageKey
    /// attribute names the language. The lexer and classification rules it holds are not read,
    /// since this stand-in has no lexing engine.
    /// </summary>
    public class SyntaxLanguageDefinitionSerializer
    {
        public ISyntaxLanguage LoadFromStream(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            var document = new XmlDocument { XmlResolver = null };
            using (var reader = XmlReader.Create(stream, settings))
            {
                document.Load(reader);
            }

            var root = document.DocumentElement;
            if (root == null || root.LocalName != "LanguageDefinition")
                throw new InvalidDataException("The stream holds no language definition.");

            return new SyntaxLanguage(root.GetAttribute("LanguageKey"));
        }
    }
}
