namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A parameter for a plugin. 
    /// a plugin may or may not have parameters.
    /// </summary>
    public class ParameterDefinition : Entity
    {
        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the parameter.
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        public virtual ParameterTypeEnum Type { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter is nullable.
        /// </summary>
        public virtual bool IsNullable { get; set; }

        /// <summary>
        /// Gets or sets the value of the parameters.
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter is optional.
        /// </summary>
        public virtual bool IsOptional { get; set; }

        /// <summary>
        /// Gets a value of a parameter according to the type of the parameter.
        /// </summary>
        /// <returns>
        /// returns a value of a parameter according to the type of the parameter.
        /// </returns>
        public virtual object GetValue()
        {
            // Stays null when Type matches none of the four cases below. IsNullable is not
            // consulted here.
            object value = null;
            switch (Type)
            {
                case ParameterTypeEnum.Boolean:
                    // bool.Parse accepts "true" or "false" in any letter case. A null Value throws
                    // ArgumentNullException and any other text throws FormatException.
                    value = bool.Parse(Value);
                    break;

                case ParameterTypeEnum.Int32:
                    // Example: "42" gives a boxed 42. "3000000000" throws OverflowException as
                    // Int32 but parses under Int64.
                    value = int.Parse(Value);
                    break;

                case ParameterTypeEnum.Int64:
                    value = long.Parse(Value);
                    break;

                case ParameterTypeEnum.String:
                    // The stored string is returned as is, null included.
                    value = Value;
                    break;
            }

            return value;
        }
    }
}
