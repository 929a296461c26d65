using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Logic.ECVerify;

namespace Logic.PluginVerify
{
    public class SignedPlugin
    {
        string _path;
        byte[] _signedData;
        Stream _signedStream;

        string _contentPath;

        PluginInfo _info;
        Stream _internalPlugin;

        /// <summary>
        /// Verifies a plugin by signature
        /// </summary>
        /// <param name="pluginPath">A path to a plugin file</param>
        public SignedPlugin(string pluginPath)
        {
            _path = pluginPath;         
        }

        /// <summary>
        /// Verifies a plugin by signature
        /// </summary>
        /// <param name="pluginData">The contents of a plugin file</param>
        public SignedPlugin(Byte[] pluginData)
        {     
            _signedData = pluginData;
        }


        public Stream InternalPlugin { get { return _internalPlugin; } }
        public PluginInfo Info { get { return _info; } }

        ///<summary>
        /// Verifies the signature on the plugin.
        ///</summary>
        public VerifyResult VerifySignature()
        {

            if (_path != null) _signedStream = File.OpenRead(_path);
            else if (_signedData != null) _signedStream = new MemoryStream(_signedData);

            VerifyResult result = VerifyPGP();

            _signedStream.Dispose();
            return result;
        }

        public bool ReadPlugin(SignatureBehavior behavior)
        {
            VerifyResult result = VerifyResult.FailedToVerify;
            if (behavior != SignatureBehavior.TestPlugin)
            {
                //Verify the PGP Signature
                result = VerifySignature();
                //if plugin is isn't valid pgp file, throw exception
                if (result == VerifyResult.FailedToVerify)
                {
                    throw new InvalidDataException("Couldn't verify plugin becuase it's in an incorrect format.");
                }
                else if (behavior == SignatureBehavior.Release && result == VerifyResult.BadSignature)
                {
                    //If the signature has been breached in release mode
                    throw new SignatureException("Plugin is in the correct format, but signed incorrectly, stopping read.");
                }
            }
            else
            {
                _contentPath = _path;
                if (_contentPath == null && _signedData != null)
                {
                    string tempPath = Path.GetTempFileName();
                    File.WriteAllBytes(tempPath, _signedData);
                    _contentPath = tempPath;
                }

            }

            //Read the Outer plugin
            ZipFile zip = new ZipFile(_contentPath);

            //Check to see if the zip has the required files
            ZipEntry pluginEntry = zip.GetEntry("plugin.zip");
            ZipEntry xmlEntry = zip.GetEntry("plugin.xml");
            if(pluginEntry == null || xmlEntry == null)
            {
                throw new Exception("Invalid plugin format");
            }

            //Read the plugin xml info.
            PluginInfoReader reader = new PluginInfoReader(zip.GetInputStream(xmlEntry));
            _info = reader.Read();

            //Open plugin.zip
            _internalPlugin = zip.GetInputStream(pluginEntry);

            return (result == VerifyResult.GoodSignature);
        }


        /// <summary>
        /// Verifies the PGP signature of the plugin and writes its content to a temporary file.
        /// </summary>
        /// <returns>The verification result.</returns>
        private VerifyResult VerifyPGP()
        {
            PGPVerifier verifier = new PGPVerifier(GetPublicKey());
            VerifyResult result;
            string TempPath = Path.GetTempFileName();
            using (FileStream contentstream = File.OpenWrite(TempPath))
            {
                result = verifier.Verify(_signedStream, contentstream);
            }
            _contentPath = TempPath;
            return result;
        }

        static Stream _publicKey;
        private static Stream GetPublicKey()
        {
            if (_publicKey == null)
            {
                _publicKey = new MemoryStream(Keys.defaultKey);
                
            }
            _publicKey.Position = 0;
            return _publicKey;
        }

        /// <summary>
        /// Computes a SHA-256 hash of a stream.
        /// </summary>
        /// <param name="data">The data to compute the hash of.</param>
        /// <returns>The hash as a hex string.</returns>
        public static string GetHash(Stream data)
        {
            SHA256 hasher = SHA256.Create();
            byte[] hashBytes = hasher.ComputeHash(data);
            return string.Join("", hashBytes.Select(b => b.ToString("x2")).ToArray());
        }

    }
}
