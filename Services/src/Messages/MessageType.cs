namespace Services.Messages
{
    public enum MessageType
    {
        /// <summary>
        /// Values are explicit, so code that stores or compares them as numbers depends on them
        /// staying fixed.
        /// </summary>
        None = 0,
        Question = 1,
        Information = 2,
        Warning = 3,
        Error = 4,

        // Other names callers use for the same kinds.
        Info = Information,
        Confirmation = Question,
        Alert = Warning
    }
}
