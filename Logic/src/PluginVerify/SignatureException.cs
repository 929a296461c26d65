/*
 * An Exception subclass that carries only a message string.
 */
using System;

namespace Logic.PluginVerify {
    public class SignatureException : Exception {
        public SignatureException(string s)
            : base(s) { }
    }
}
