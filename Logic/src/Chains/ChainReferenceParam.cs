/*
 * A parameter that names a chain reference, with a Type fixed at construction and a Name that can
 * still be changed later.
 */
using System;
using Zalvetor.Physical.Chains.Domain;

namespace Logic.Chains
{
    public class ChainReferenceParam : IParam
    {
        public ChainReferenceParam(String name, Type type)
        {
            Name = name;
            Type = type;
        }
        #region Implementation of IParam

        public String Name
        {
            get;
            set;
        }

        public Type Type
        {
            get;
            private set;
        }

        #endregion
    }
}
