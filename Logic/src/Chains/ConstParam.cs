using System;

namespace Logic.Chains
{
    /// <summary>
    /// A call parameter set to a fixed value.
    /// </summary>
    public class ConstParam : IParam
    {
        public ConstParam(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public ConstParam(string name, object value, Type type)
            : this(name, type)
        {
            Value = value;
        }

        public string Name { get; set; }

        public Type Type { get; private set; }

        public object Value { get; set; }

        public string Description { get; set; }
    }
}
