/*
 * Selects creating window types by Activator or the dependency container.
 */
namespace LorroTix.PrismExtensions.TriggerActions
{
    public enum ResolvingMethod
    {
        Activator,
        DependencyContainer,
    }
}
