/*
 * Declares an exception type that carries no message or data of its own.
 */
using System;

namespace Common.WPF.Services
{
    public class EmptyImageException : Exception
    {
        public EmptyImageException()
        {
        }
    }
}
