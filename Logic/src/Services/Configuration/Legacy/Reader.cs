/*
 * Base for the XML readers. It holds the root element, taken either from an XElement or loaded
 * from a stream, and supplies the contract parsing shared by the chain and plugin readers. A
 * contract holds only input parameter definitions. Each paramDef's type must be one of four full
 * type names, and its optional text content becomes the default value through Converter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Logic.Chains;
using Logic.ChainPlugins;

namespace Logic.Services.Configuration.Legacy
{
    public abstract class Reader<T> where T : IChainElement
    {
        public abstract T Read();

        public Reader(XElement root)
        {
            Root = root;
        }

        public Reader(Stream input)
        {
            // The using block disposes the StreamReader and with it the caller's stream, so the
            // stream can't be read after construction.
            using (StreamReader sr = new StreamReader(input))
            {
                Root = XElement.Load(sr);
            }
        }

        /// <summary>
        /// These are full names such as "System.Int32", the same text Writer produces with
        /// Type.ToString.
        /// </summary>
        static readonly string[] SUPPORTED_PARAM_TYPES = {typeof(bool).ToString(), typeof(long).ToString(),
                                                           typeof(int).ToString(), typeof(string).ToString()};

        protected XElement Root { get; private set; }

        public static Contract ReadContract(XElement contractElement)
        {
            // A missing contract element gives an empty Contract; only the "input" child is read.
            if (contractElement == null)
            {
                return new Contract();
            }

            Contract result = new Contract();

            ReadParamDefs(contractElement.Element("input"), result.Input);

            return result;
        }

        static void ReadParamDefs(XElement paramContainer, ICollection<IParamDef> collection)
        {
            if (paramContainer == null)
            {
                return;
            }

            foreach (XElement paramDef in paramContainer.Elements("paramDef"))
            {
                collection.Add(ReadParamDef(paramDef));
            }
        }

        static IParamDef ReadParamDef(XElement element)
        {
            Type type = typeof(ParamDef);

            
            string strType = ReaderHelpers.GetAttribute(element, "type");
            Type argType = VerifyType(strType);

            // ParamDef must have a (string, Type) constructor. The name is null if the attribute
            // is missing.
            IParamDef result = (IParamDef)Activator.CreateInstance(type, new object[] { ReaderHelpers.GetAttribute(element, "name"), argType });
            result.Description = ReaderHelpers.GetAttribute(element, "description");

            bool output;
            // A missing or unparsable value leaves the property at its default. Parsing ignores
            // case, so Writer's lower-case "true" reads correctly.
            if (Boolean.TryParse(ReaderHelpers.GetAttribute(element, "optional"), out output))
            {
                result.Optional = output;
            }
            if (Boolean.TryParse(ReaderHelpers.GetAttribute(element, "isDumpName"), out output))
            {
                result.IsDumpName = output;
            }

            // Only a text first child sets Default, parsed with the declared type. An element with
            // no content leaves Default unset.
            if (element.FirstNode != null && element.FirstNode.NodeType == System.Xml.XmlNodeType.Text)
            {
                result.Default = Converter.GetFromNode(result.Type, element.FirstNode);
            }

            return result;
        }

        static Type VerifyType(string strType)
        {
            // This is an exact string match, so "int" or "System.Double" throws.
            if (!SUPPORTED_PARAM_TYPES.Contains(strType))
            {
                throw new Exception(string.Format("Bad parameter type {0}", strType));
            }

            return Type.GetType(strType);
        }
    }
}
