// Stand-in for CuttingEdge.Conditions, written for this project from the calls its parts make.
namespace CuttingEdge.Conditions
{
    /// <summary>
    /// Entry point of the checks: Requires checks a caller's argument (a failure throws an
    /// ArgumentException kind), Ensures checks a result or state after work (a failure throws
    /// <see cref="PostconditionException"/>).
    /// </summary>
    public static class Condition
    {
        public static ConditionValidator<T> Requires<T>(T value)
        {
            return Requires(value, "value");
        }

        public static ConditionValidator<T> Requires<T>(T value, string argumentName)
        {
            return new RequiresValidator<T>(argumentName, value);
        }

        public static ConditionValidator<T> Ensures<T>(T value)
        {
            return Ensures(value, "value");
        }

        public static ConditionValidator<T> Ensures<T>(T value, string argumentName)
        {
            return new EnsuresValidator<T>(argumentName, value);
        }
    }
}
