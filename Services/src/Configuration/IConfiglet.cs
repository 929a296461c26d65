using System;
using System.ComponentModel;

namespace Services.Configuration
{
    /// <summary>
    /// Configlet wrapper interface.
    /// </summary>
    public interface IConfiglet : INotifyPropertyChanged
    {
        /// <summary>
        /// Each configlet is identified by a GUID and raises property changes.
        /// </summary>
        Guid Id { get; }
    }
}
