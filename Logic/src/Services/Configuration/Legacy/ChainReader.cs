/*
 * Builds a ChainDef from its XML element: the header attributes, the contract, the calls in
 * document order, then the output parameters. ReadCall records every call in _callsMap so that
 * "ref" parameters read later can find their source call by id. It also records each call in
 * _callsToLoad as a (target id, call) pair, which CallsToLoad exposes. Both collections belong to
 * the instance and are never cleared, so a second Read on the same reader throws at the first
 * repeated call id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Logic.Chains;

namespace Logic.Services.Configuration.Legacy
{
    public class ChainReader : Reader<ChainDef>
    {
        public ChainReader(XElement root) : base(root) { }

        Dictionary<Guid, ChainCallDef> _callsMap = new Dictionary<Guid, ChainCallDef>();
        HashSet<KeyValuePair<Guid, ChainCallDef>> _callsToLoad = new HashSet<KeyValuePair<Guid, ChainCallDef>>();


        public override ChainDef Read()
        {
            // Id throws when the attribute is missing or malformed. IsBuiltIn is true only for the
            // exact text "True", which is what bool.ToString writes.
            ChainDef result = new ChainDef()
                        {
                            Id = new Guid(Root.GetAttribute("id")),
                            Name = Root.GetAttribute("name"),
                            Contract = ReadContract(Root.Element("contract")),
                            Description = Root.GetAttribute("description"),
                            IsBuiltIn = Root.GetAttribute("isBuiltIn") == "True",
                            IsNew = false
                        };

            var calls = Root.Element("calls");
            if (calls != null)
            {
                // Order matters: a ref parameter can only point at a call that appears earlier in
                // this list.
                foreach (XElement call in calls.Elements("call"))
                {
                    result.Calls.Add(ReadCall(call));
                }
            }

            // Output is read after all calls, so an output ref parameter may point at any call of
            // the chain.
            ReadOutput(result.OutParameters, Root.Element("output"));


            return result;
        }

        private void ReadOutput(ICollection<IParam> paramCollection, XElement element)
        {
            if (element == null)
            {
                return;
            }

            foreach (XElement paramElement in element.Elements("param"))
            {
                paramCollection.Add(ReadParameter(paramElement));
            }
        }

        ChainCallDef ReadCall(XElement element)
        {
            var targetId = element.GetGuidAttribute("target");
            // The call gets null as its second constructor argument and knows its target only by
            // TargetId. IsDebug needs the exact text "true". IsInputCall is true unless the
            // attribute is exactly "false", so a missing attribute also gives true.
            ChainCallDef result = new ChainCallDef(element.GetGuidAttribute("id"), null)
                                      {
                                          IsDebug = element.GetAttribute("debug") == "true",
                                          Description = element.GetAttribute("description"),
                                          TargetId = targetId,
                                          IsInputCall = element.GetAttribute("isInputCall") != "false"
                                      };

            _callsToLoad.Add(new KeyValuePair<Guid, ChainCallDef>(targetId, result));

            IEnumerable<XElement> parameters = element.Elements("param");
            foreach (XElement paramElement in parameters)
            {
                result.Parameters.Add(ReadParameter(paramElement));
            }

            // The call is registered only after its own parameters are read, so a parameter that
            // refers to its own call fails. A duplicate call id throws from Dictionary.Add.
            _callsMap.Add(result.Id, result);

            return result;
        }

        public IEnumerable<KeyValuePair<Guid, ChainCallDef>> CallsToLoad
        {
            get { return _callsToLoad; }
        }

        /// <summary>
        /// The outer "type" goes through Type.GetType, which yields null for an unknown name. Only
        /// the first child element is looked at, and an element with no children makes First throw.
        /// </summary>
        private IParam ReadParameter(XElement parameterElement)
        {
            string name = parameterElement.GetAttribute("name");
            Type type = Type.GetType(parameterElement.GetAttribute("type"));

            XElement paramInnerElement = parameterElement.Elements().First();
            switch (paramInnerElement.Name.LocalName)
            {
                case "const":
                    return ReadConstParameter(paramInnerElement, name, type);

                case "ref":
                    return ReadRefParameter(paramInnerElement, name, type);

                // chainRef carries nothing the reader uses; its sourceParam attribute is ignored.
                case "chainRef":
                    return new ChainReferenceParam(name, type);
            }


            throw new ArgumentException(string.Format("Cant read parameter named {0}", paramInnerElement.Name));
        }

        private ReferenceParam ReadRefParameter(XElement element, string name, Type type)
        {
            Guid sourceCutId = element.GetGuidAttribute("sourceCall");

            ChainCallDef sourceCall;

            // An unknown or later source call ends here with an ArgumentException that names both
            // the call id and the asking parameter.
            if (!_callsMap.TryGetValue(sourceCutId, out sourceCall))
            {
                throw new ArgumentException(string.Format("The chainCall {0} doesn't exist (asked by '{1}' parameter)", sourceCutId, name));
            }

            return new ReferenceParam(name, sourceCall, element.GetAttribute("sourceParam"), type);
        }

        /// <summary>
        /// The inner element's own "type" picks the parser, while the outer type becomes the
        /// declared type. An empty element has no first node, so its value parses to null.
        /// </summary>
        private ConstParam ReadConstParameter(XElement element, string name, Type type)
        {
            Type elementType = Type.GetType(element.GetAttribute("type"));

            return new ConstParam(name, Converter.GetFromNode(elementType, element.FirstNode), type);
        }


    }
}
