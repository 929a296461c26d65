/*
 * Attribute carrying one Type, set only by its constructor and read-only outside the class.
 */
using System;

namespace ViewModels
{
    public class ViewModelAttribute : Attribute
    {
        public Type Type { get; private set; }

        public ViewModelAttribute(Type type)
        {
            this.Type = type;
        }
    }
}
