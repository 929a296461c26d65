/*
 * Selects modal, modeless, or single reused modeless display for dialogs.
 */
namespace LorroTix.PrismExtensions.TriggerActions
{
    public enum DialogOpeningMode
    {
        Modal,
        Modeless,
        ModelessSingleInstance,
    }
}
