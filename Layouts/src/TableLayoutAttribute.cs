/*
 * Repeatable class attribute that stores a Type and passes that type's ToString text to the
 * PluginAttribute base constructor.
 */
using System;
using System.ComponentModel.Composition;
using Plugins;

namespace Layouts
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TableLayoutAttribute : PluginAttribute
    {
        public TableLayoutAttribute(Type type) : base(type.ToString())
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}
