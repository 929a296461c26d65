using System;

namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// Limits a text field to the characters AllowedChars matches, e.g. "[0-9a-fA-F]".
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RestrictionsAttribute : Attribute
    {
        public RestrictionsAttribute(string allowedChars)
        {
            AllowedChars = allowedChars;
        }

        public string AllowedChars { get; set; }
    }
}
