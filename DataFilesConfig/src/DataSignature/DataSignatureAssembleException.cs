/*
 * Exception carrying only an integer ErrorIndex, set once through the constructor; no message is
 * passed to the base.
 */
using System;

namespace DataFilesConfig.DataSignature
{
    public class DataSignatureAssembleException : Exception
    {
        public DataSignatureAssembleException(int errorIndex)
        {
            ErrorIndex = errorIndex;
        }

        public int ErrorIndex { get; private set; }
    }
}
