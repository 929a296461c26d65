/*
 * Serializes a ChainDef into the XML layout that ChainReader parses: a chain element with header
 * attributes, an optional contract, a calls list and an output list. Each parameter becomes a
 * param element whose single child names its kind (const, ref or chainRef), matching the switch in
 * ChainReader.ReadParameter. Calls are written in collection order, and ChainReader relies on that
 * order because a ref parameter can only resolve calls that come before it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Logic.Chains;
using Logic.ChainPlugins;

namespace Logic.Services.Configuration.Legacy
{
    public class ChainWriter : Writer<ChainDef>
    {
        public override XElement Write(ChainDef item)
        {
            // A null contract makes WriteContract return null, which the XElement constructor
            // skips. No contract element is then written, and the reader falls back to an empty
            // Contract. isBuiltIn is written as "True" or "False", matching the reader's test for
            // "True".
            return new XElement("chain",
                         new XAttribute("id", item.Id),
                         new XAttribute("name", item.Name),
                         new XAttribute("description", item.Description ?? ""),
                         new XAttribute("isBuiltIn", item.IsBuiltIn.ToString()),
                         WriteContract(item.Contract),
                         WriteCalls(item.Calls),
                         WriteOutput(item.OutParameters)
                   );
        }

        private XElement WriteOutput(IEnumerable<IParam> parameters)
        {
            XElement result = new XElement("output");

            foreach (IParam parameter in parameters)
            {
                XElement paramElement = WriteParameter(parameter);


                result.Add(paramElement);
            }


            return result;
        }

        private XElement WriteCalls(IEnumerable<ChainCallDef> calls)
        {
            // The calls element is always written, even when there are no calls; the reader
            // accepts both an empty list and a missing one.
            var result = new XElement("calls");

            foreach (ChainCallDef item in calls)
            {
                // debug and isInputCall are written in lower case to match the reader's exact
                // comparisons with "true" and "false".
                var callElement = new XElement("call",
                                               new XAttribute("id", item.Id.ToString()),
                                               new XAttribute("target", item.TargetId.ToString()),
                                               new XAttribute("debug", (item.IsDebug ? "true" : "false")),
                                               new XAttribute("description", item.Description ?? ""),
                                               new XAttribute("isInputCall", item.IsInputCall ? "true" : "false"));


                foreach (IParam parameter in item.Parameters)
                {
                    XElement paramElement = WriteParameter(parameter);
                    
                    
                    callElement.Add(paramElement);
                }

                result.Add(callElement);
            }
            return result;
        }

        private XElement WriteParameter(IParam parameter)
        {
            return new XElement("param",
                        new XAttribute("name", parameter.Name),
                        new XAttribute("type", parameter.Type.ToString()),
                        WriteInnerParam(parameter)
                        );
        }

        private XElement WriteInnerParam(IParam parameter)
        {
            // The checks run in order and the first matching kind wins; any other parameter class
            // throws ArgumentException.
            if (parameter is ConstParam)
            {
                return WriteConstParam((ConstParam)parameter);
            }
            if (parameter is ReferenceParam)
            {
                return WriteRefParam((ReferenceParam)parameter);
            }
            if (parameter is ChainReferenceParam)
            {
                return WriteChainRefParam(parameter);
            }

            throw new ArgumentException(string.Format("Can't write parameter of type {0}", parameter.GetType()));
        }

        private XElement WriteChainRefParam(IParam parameter)
        {
            // The parameter's own name goes into sourceParam, though ChainReader ignores this
            // attribute.
            return new XElement("chainRef", new XAttribute("sourceParam", parameter.Name));
        }

        private XElement WriteRefParam(ReferenceParam param)
        {
            // Only the source call's id is stored. That call must also be in the written calls
            // list, before the call that refers to it, or reading fails.
            return new XElement("ref",
                                new XAttribute("sourceCall", param.Source.Id),
                                new XAttribute("sourceParam", param.SourceParam));
        }

        private XElement WriteConstParam(ConstParam param)
        {
            // param.Type is also written as the inner type, so reading parses with the declared
            // type. A null value becomes empty text, which reads back as null. Example: int 42 is
            // written as "42", and Converter parses it back to 42.
            return new XElement("const",
                                new XAttribute("type", param.Type.ToString()),
                                Converter.WriteToElement(param.Value));
        }
    }
}
