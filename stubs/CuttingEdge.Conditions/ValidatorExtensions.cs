// Stand-in for CuttingEdge.Conditions, written for this project from the calls its parts make.
namespace CuttingEdge.Conditions
{
    public static class ValidatorExtensions
    {
        public static ConditionValidator<T> IsNotNull<T>(this ConditionValidator<T> validator) where T : class
        {
            return IsNotNull(validator, null);
        }

        public static ConditionValidator<T> IsNotNull<T>(this ConditionValidator<T> validator, string conditionDescription) where T : class
        {
            if (validator.Value == null)
            {
                validator.ThrowNull(conditionDescription);
            }
            return validator;
        }
    }
}
