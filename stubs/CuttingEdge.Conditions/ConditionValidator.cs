// Stand-in for CuttingEdge.Conditions, written for this project from the calls its parts make.
using System;

namespace CuttingEdge.Conditions
{
    /// <summary>
    /// Holds the value under check and its name; each check returns the validator so checks chain.
    /// </summary>
    public abstract class ConditionValidator<T>
    {
        public readonly T Value;

        protected ConditionValidator(string argumentName, T value)
        {
            ArgumentName = argumentName;
            Value = value;
        }

        public string ArgumentName { get; private set; }

        /// <summary>
        /// Throws for a failed null check; a given description replaces the default message.
        /// </summary>
        internal abstract void ThrowNull(string conditionDescription);
    }

    internal sealed class RequiresValidator<T> : ConditionValidator<T>
    {
        public RequiresValidator(string argumentName, T value) : base(argumentName, value)
        {
        }

        internal override void ThrowNull(string conditionDescription)
        {
            throw new ArgumentNullException(ArgumentName,
                conditionDescription ?? string.Format("{0} should not be null.", ArgumentName));
        }
    }

    internal sealed class EnsuresValidator<T> : ConditionValidator<T>
    {
        public EnsuresValidator(string argumentName, T value) : base(argumentName, value)
        {
        }

        internal override void ThrowNull(string conditionDescription)
        {
            throw new PostconditionException(
                conditionDescription ?? string.Format("Postcondition '{0} should not be null' failed.", ArgumentName));
        }
    }
}
