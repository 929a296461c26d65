using System.ComponentModel;

namespace Logic.Chains
{
    /// <summary>
    /// A parameter definition that raises change notifications; Default is held as object, next to
    /// a settable Type and Optional flag.
    /// </summary>
    public interface IParamDef : INotifyPropertyChanged
    {
        string Name { get; set; }

        System.Type Type { get; set; }

        bool Optional { get; set; }

        object Default { get; set; }

        string Description { get; set; }

        /// <summary>Gets or sets a value indicating whether this parameter is a dump name.</summary>
        /// <value>True if this instance is a dump name, false if not.</value>
        bool IsDumpName { get; set; }
    }
}
