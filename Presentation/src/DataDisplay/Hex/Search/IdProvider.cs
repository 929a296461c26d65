/*
 * Hands out integer ids, counting down from 0xffff.
 */
namespace Presentation.DataDisplay.Hex.Search
{
    internal static class IdProvider
    {
        public static int GetId()
        {
            // This is a post-decrement, so the first call returns 65535 and the next returns
            // 65534.
            return _currentId--;
        }

        private static int _currentId = 0xffff;
    }
}
