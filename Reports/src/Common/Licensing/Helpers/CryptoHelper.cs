using System;
using System.Security.Cryptography;

namespace Common.Licensing.Helpers
{
    /// <summary>
    /// The cipher that account packages are written with. Its key belongs to the licensing
    /// library, which this source does not hold, and none is made up here: asking for the cipher
    /// fails, so no account package is written that the program could not read back.
    /// </summary>
    public static class CryptoHelper
    {
        public static ICryptoTransform GetEncriptor()
        {
            throw new InvalidOperationException("The account package key is held by the licensing library, which is not available.");
        }
    }
}
