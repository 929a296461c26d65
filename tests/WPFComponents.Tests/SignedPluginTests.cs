using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Logic.PluginVerify;
using Microsoft.Practices.Prism.Events;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Services.Trace;
using WPFComponents.Plugins.AddRemovePlugins;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.Tests
{
    public class SignedPluginTests
    {
        /// <summary>
        /// A plug-in package signed, by the program's own signer, with a key made here.
        /// </summary>
        private static string SignedPlugin(string folder)
        {
            var package = Path.Combine(folder, "package.zip");
            using (var zip = new ZipOutputStream(File.Create(package)))
            {
                foreach (var name in new[] { "plugin.zip", "plugin.xml" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    zip.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
            }

            var generator = new RsaKeyPairGenerator();
            generator.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(65537), new SecureRandom(), 1024, 12));
            var secretKey = new PgpSecretKey(PgpSignature.DefaultCertification, new PgpKeyPair(PublicKeyAlgorithmTag.RsaGeneral, generator.GenerateKeyPair(), DateTime.UtcNow),
                "plug-in maker", SymmetricKeyAlgorithmTag.Aes128, "pass".ToCharArray(), true, null, null, new SecureRandom());
            var secretRing = new MemoryStream();
            new PgpSecretKeyRingBundle(new[] { new PgpSecretKeyRing(secretKey.GetEncoded()) }).Encode(secretRing);
            secretRing.Position = 0;

            var path = Path.Combine(folder, "maker.splug");
            using (var input = File.OpenRead(package))
            using (var output = File.Create(path))
            {
                var compressed = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                new PGPSigner(secretRing, "pass".ToCharArray()).SignFile(input, compressed.Open(output));
                compressed.Close();
            }
            return path;
        }

        [Fact]
        public void ASignedPlugInDroppedOnThePlugInFormIsRefusedAsNoKeyOfTheProgramSignedIt()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var traced = new List<string>();
            TraceEventDelegate onTrace = (level, message) => traced.Add(message);
            TraceService.TraceEvent += onTrace;
            try
            {
                var path = SignedPlugin(folder);
                // The program's start registers the event aggregator that the form's project check needs.
                if (ServiceManager.Get<IEventAggregator>() == null)
                    ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
                // Built as AddRemovePluginsCommand builds it; the file is dropped on its plug-in list.
                using (var form = new AddRemovePluginsForm())
                {
                    var list = (Control)typeof(AddRemovePluginsForm).GetField("listPlugins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    var drop = new DragEventArgs(new DataObject("FileNameW", new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                    typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { drop });
                    Assert.Null(form.PluginToRun);
                }

                Assert.Contains(string.Format("Bad plugin format for {0}.", path), traced);
                Assert.Contains(string.Format("Can't load {0} as test plug-in.", path), traced);
            }
            finally
            {
                TraceService.TraceEvent -= onTrace;
                Directory.Delete(folder, true);
            }
        }
    }
}
