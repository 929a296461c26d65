/*
 * Exceptions thrown by the AES key unwrap, all under one base.
 */
using System;

namespace Zalvetor.Common.Decryption
{
    public class CryptographyError : Exception
    {
    }

    /// <summary>
    /// Thrown when the unwrapped check block differs from the expected value.
    /// </summary>
    public class CipherKeyError : CryptographyError
    {
    }

    /// <summary>
    /// Thrown when wrapped input is under 24 bytes or not a multiple of 8.
    /// </summary>
    public class InputError : CryptographyError
    {
    }
}
