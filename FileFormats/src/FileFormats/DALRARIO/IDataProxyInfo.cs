using System.Collections.Generic;

namespace FileFormats.DALRARIO {
    /// <summary>
    /// Defines properties of Data Serialization Interface. This interface
    /// is device dependant. It defines file formats used for exchange with
    /// PhoneBook's main data file, main directory structure, etc.
    /// </summary>
    public interface IDataProxyInfo {
        /// <summary>
        /// This property is used to indicate whether or not interface
        /// supports transfaring data between machines.
        /// </summary>
        bool IsTransferable { get; }

        /// <summary>
        /// This read-only property returns a collection of file extensions 
        /// used by interface. If file extension for required file type can
        /// not be found, a new one could be constructed.
        /// </summary>
        IList<string> FileExts { get; }

        /// <summary>
        /// This property is used to specify legacy PhoneBook data file formats
        /// used by PhoneBook that could be read/write by proxy.
        /// </summary>
        IList<string> Legacy { get; }

        /// <summary>
        /// This read-only property returns a collection of files that should
        /// be exported/imported internaly, when using a proxy.
        /// </summary>
        IList<string> InternalDependency { get; }

        /// <summary>
        /// This read-only property returns a collection of files that should
        /// be exported/imported externally, when using a proxy.
        /// </summary>
        IList<string> ExternalDependency { get; }
    }	// public interface IDataProxyInfo

}	// namespace DALRARIO
