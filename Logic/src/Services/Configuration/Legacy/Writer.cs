/*
 * Base for the XML writers, supplying contract serialization that mirrors Reader.ReadContract: a
 * contract element holding an input list of paramDef elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Logic.Chains;

namespace Logic.Services.Configuration.Legacy
{
    public abstract class Writer<T> where T : IChainElement
    {
        public abstract XElement Write(T item);


        public static XElement WriteContract(Contract contract)
        {
            if (contract == null)
            {
                // Returning null lets the enclosing XElement constructor skip the contract.
                return null;
            }

            return new XElement("contract",
                        WriteParamDefs("input", contract.Input)
                        );
        }

        static XElement WriteParamDefs(string name, IEnumerable<IParamDef> items)
        {
            XElement result = new XElement(name);
            foreach (IParamDef Target in items)
            {
                result.Add(WriteParamDef(Target));
            }

            return result;
        }

        /// <summary>
        /// Booleans are written in lower case, and a null description becomes empty. The default
        /// goes in as text through Converter; a null default becomes empty content, which Reader
        /// treats as no default.
        /// </summary>
        static XElement WriteParamDef(IParamDef target)
        {
            string name = target.Name;
            string type = target.Type.ToString();
            string description = target.Description ?? "";
            string optional = target.Optional ? "true" : "false";
            string isDumpName = target.IsDumpName ? "true" : "false";
            object Default = Converter.WriteToElement(target.Default);

            return new XElement("paramDef",
                       new XAttribute("name", name),
                       new XAttribute("type", type),
                       new XAttribute("description", description),
                       new XAttribute("optional", optional),
                       new XAttribute("isDumpName", isDumpName),
                       Default);
        }

    }
}
