/*
 * Exception whose message comes from the resource string keyed CorruptedUFDExceptionMessage.
 */
using System;
using Common.Resources;

namespace Zalvetor.Common.Services.Common.Ufd
{
    public class CorruptedUfdException : Exception
    {
        public CorruptedUfdException() : base(ResourceService.GetString("CorruptedUFDExceptionMessage"))
        {
        }
    }
}
