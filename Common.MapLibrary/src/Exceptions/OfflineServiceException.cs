namespace Common.MapLibrary.Exceptions
{
    using Common.MapLibrary.Models;

    using System;

    /// <summary>
    /// Thrown by an offline map package service when an install fails for a known reason.
    /// </summary>
    public class OfflineServiceException : Exception
    {
        #region [  Ctors  ]
        public OfflineServiceException(OfflineServiceErrors errorType, Exception innerException = null)
            : base(errorType.ToString(), innerException)
        {
            ErrorType = errorType;
        }
        #endregion

        #region [  Properties  ]
        public OfflineServiceErrors ErrorType { get; private set; }
        #endregion
    }
}
