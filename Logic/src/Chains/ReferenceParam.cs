using System;

namespace Logic.Chains
{
    /// <summary>
    /// A call parameter whose value is the parameter SourceParam of an earlier call, Source.
    /// </summary>
    public class ReferenceParam : IParam
    {
        public ReferenceParam(string name, ChainCallDef source, string sourceParam, Type type)
        {
            Name = name;
            Source = source;
            SourceParam = sourceParam;
            Type = type;
        }

        public string Name { get; set; }

        public Type Type { get; private set; }

        public ChainCallDef Source { get; private set; }

        public string SourceParam { get; private set; }
    }
}
