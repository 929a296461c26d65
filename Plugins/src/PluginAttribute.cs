/*
 * Abstract base for attributes that tag a class with a name fixed at construction.
 */
using System;

namespace Plugins
{
    /// <summary>
    /// One per class; subclasses of a tagged class also report it through reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public abstract class PluginAttribute : Attribute
    {
        protected PluginAttribute(String name)
        {
            Name = name;
        }

        public String Name { get; private set; }
    }
}
