using System;

namespace Zalvetor.Common.Services.Common.Ufd
{
    /// <summary>
    /// Thrown when an extraction file can't be loaded, e.g. a .ufd file whose extraction type is
    /// unknown. The loader has traced the reason.
    /// </summary>
    public class LoaderException : Exception
    {
    }
}
