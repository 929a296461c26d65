/*
 * Hands out descending integers from a shared static counter that starts at 0xffff.
 */
namespace WPFComponents.DataDisplay.Hex.Search
{
    static class IdProvider
    {
        private static int _currentId = 0xffff;

        public static int GetId()
        {
            return _currentId--;
        }
    }
}
