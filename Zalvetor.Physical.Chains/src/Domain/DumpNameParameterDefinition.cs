using System;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A non-static parameter definition, that will hold the explcit value (value that was defined by user or parent chain) 
    /// and the intruduced value (value that wa sintroduced at runtime after it was overriden using ParameterExlicitValueOverride (physical)).
    /// to gain more understanding, please read ParameterExlicitValueOverride class.
    /// </summary>
    public class DumpNameParameterDefinition : ParameterForPluginDefinition
    {
        /// <summary>
        /// Ignore explicity located parameter values. During dump transfer phase
        /// ParameterExlicitValueOverride replaces the physcial value of this parameter. No user
        /// alteration is supported!.
        /// </summary>
        public DumpNameParameterDefinition()
        {
            // Defaults only. When a copy is made, InitNewParameter runs after this constructor and
            // overwrites Type and IsNullable with the source's values.
            IsNullable = false;
            Type = ParameterTypeEnum.String;
        }

        /// <summary>
        /// Creates a copy of the current entity using new() constructor and using instance vars for
        /// initialization.
        /// </summary>
        /// <returns>ParameterForPluginDefinition new intance.</returns>
        public override ParameterForPluginDefinition CopyEntity()
        {
            // Keeps the derived type on copy. ChainComponentOfTypePluginDefinition.AddParameter
            // checks for this type to mark its component as an input call.
            var retVal = new DumpNameParameterDefinition();
            InitNewParameter(retVal);
            return retVal;
        }
    }
}
