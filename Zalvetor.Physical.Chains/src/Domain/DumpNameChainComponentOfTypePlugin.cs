namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// Dump Name parameter for a chain component of plugin type.
    /// </summary>
    public class DumpNameChainComponentOfTypePlugin : ParameterForChainComponentOfTypePlugin
    {
        /// <summary>
        /// Ignore explicity located parameter values. During dump transfer phase
        /// ParameterExlicitValueOverride replaces the physcial value of this parameter. No user
        /// alteration is supported!.
        /// </summary>
        public DumpNameChainComponentOfTypePlugin()
        {
            // These are defaults only. Object initializers, as in CopyEntity below, run after this
            // constructor and overwrite Type and IsNullable with the source's values.
            IsNullable = false;
            Type = ParameterTypeEnum.String;
        }

        /// <summary>
        /// the simple copy does not work, when inheriting.
        /// </summary>
        /// <returns>returns a copy of the dumpname chain component</returns>
        public override ParameterForChainComponentOfTypePlugin CopyEntity()
        {
            // Overridden so a copy keeps the derived type. As in the base, the owning component is
            // left unset.
            return new DumpNameChainComponentOfTypePlugin()
                {
                    Name = Name,
                    Description = Description,
                    Type = Type,
                    IsNullable = IsNullable,
                    Value = Value,
                    IsOptional = IsOptional
                };
        }
    }
}
