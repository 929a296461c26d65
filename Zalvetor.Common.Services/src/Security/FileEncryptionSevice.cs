using System;

namespace Zalvetor.Common.Services.Security
{
    /// <summary>
    /// Decrypts the encrypted plug-in assemblies (.eas files) shipped beside the program. Their key
    /// is hidden in the shipped program and is not part of this source, so no such file can be
    /// decrypted here: Decrypt reports that the plug-in can't be loaded. Plain .dll plug-ins and
    /// scripts are not affected.
    /// </summary>
    public class FileEncryptionSevice
    {
        public byte[] Decrypt(string path)
        {
            throw new NotSupportedException(string.Format(
                "The encrypted plug-in '{0}' can't be loaded: its key is not part of this build.", path));
        }
    }
}
