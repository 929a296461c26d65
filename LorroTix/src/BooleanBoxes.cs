namespace LorroTix
{
    /// <summary>
    /// One shared box for each bool value, so dependency properties and bindings do not box a new
    /// object on every read or write.
    /// </summary>
    public static class BooleanBoxes
    {
        public static readonly object TrueBox = true;

        public static readonly object FalseBox = false;

        public static object Box(bool value)
        {
            return value ? TrueBox : FalseBox;
        }

        /// <summary>
        /// Throws when the value is not a boxed bool, as a plain cast would.
        /// </summary>
        public static bool Unbox(object value)
        {
            return (bool)value;
        }
    }
}
