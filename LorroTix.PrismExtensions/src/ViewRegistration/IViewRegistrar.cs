using System;

namespace LorroTix.PrismExtensions.ViewRegistration
{
    /// <summary>
    /// Registrar in charge of building the association between a View type
    /// and its View-Model type.
    /// </summary>
    public interface IViewRegistrar
    {
        /// <summary>
        /// Registers a view instance for contructing a view for a given view model type.
        /// </summary>
        void RegisterViewForViewModel(Type viewModelType, object viewTemplate);

        /// <summary>
        /// Registers the type of view to use for instantiation for a given view model type.
        /// </summary>
        void RegisterViewForViewModel(Type viewModelType, Type viewType);

        /// <summary>
        /// Unregisters a previously registered view instance or type for a view model type.
        /// </summary>
        void UnregisterViewForViewModel(Type viewModelType);
    }
}
