/*
 * Declares a delegate taking an object and nullable bool, returning bool.
 */
namespace LorroTix.PrismExtensions.Regions.CommandModel
{
    public delegate bool ChangeActiveStateHandler(object parameter, bool? newValue);
}
