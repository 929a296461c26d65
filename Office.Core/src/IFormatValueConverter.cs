/*
 * Converts any object to the requested type T.
 */
namespace Office.Core
{
    public interface IFormatValueConverter
    {
        T ChangeType<T>(object obj);
    }
}
