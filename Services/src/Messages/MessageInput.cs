using System;

namespace Services.Messages
{
    /// <summary>
    /// The answers a message offers, as flags: YesNo is Yes | No, and a caller may combine its own
    /// (Yes | No | FocusSecond). OK, Ok and OkOnly are one value under the names callers use.
    /// </summary>
    [Flags]
    public enum MessageInput
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 4,
        No = 8,
        Abort = 16,
        Retry = 32,
        Ignore = 64,

        /// <summary>
        /// Makes the second answer the default one.
        /// </summary>
        FocusSecond = 128,

        OK = Ok,
        OkOnly = Ok,
        OkCancel = Ok | Cancel,
        YesNo = Yes | No,
        YesNoCancel = Yes | No | Cancel,
        RetryCancel = Retry | Cancel,
        AbortRetryIgnore = Abort | Retry | Ignore
    }
}
