using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Data;
using Data.Core;
using Logic.PluginVerify;
using Logic.Services.Plugins;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Plugins.Data;
using Services.Python;
using Services.Trace;
using WPFComponents.Plugins.AddRemovePlugins;
using WPFComponents.Plugins.Install;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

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
            File.WriteAllBytes(package, Zip("plugin.zip", new byte[] { 1, 2, 3 }, "plugin.xml", new byte[] { 1, 2, 3 }));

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

        /// <summary>
        /// A zip of the given entries, each a name and its content; a name ending in / is a folder.
        /// </summary>
        private static byte[] Zip(params object[] entries)
        {
            var output = new MemoryStream();
            using (var zip = new ZipOutputStream(output))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry((string)entries[i]));
                    var content = entries[i + 1] as byte[] ?? Encoding.UTF8.GetBytes((string)entries[i + 1]);
                    zip.Write(content, 0, content.Length);
                }
            }
            return output.ToArray();
        }

        /// <summary>
        /// Drops the file on the plug-in list of the form built as AddRemovePluginsCommand builds it;
        /// returns the plug-in that the form would then run.
        /// </summary>
        private static PluginDefinition DropOnThePlugInForm(string path)
        {
            // The form's project check and a plug-in's load fetch services of the program's start.
            ProgramServices.Register();
            using (var form = new AddRemovePluginsForm())
            {
                var list = (Control)typeof(AddRemovePluginsForm).GetField("listPlugins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var drop = new DragEventArgs(new DataObject("FileNameW", new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { drop });
                return form.PluginToRun;
            }
        }

        [Fact]
        public void ATestPlugInInstalledFromThePlugInFormLoadsAndRuns()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var catalog = new ChainRepositoryService(string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, Path.Combine(folder, "catalog.db")), false, true);
            ServiceManager.Register(() => catalog);
            // The program's Plugins folder holds the module that every Python plug-in imports; PluginsService
            // points Python at RunPath\Plugins, here the test runner's, so the folder is set after it.
            PluginsService.Initialize();
            PythonService.PluginsDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SignedPluginTests).Assembly.Location), "..", "..", "..", "..", "UFEDReader", "Plugins"));
            // A test plug-in as its maker packs it, unsigned: its definition and its Python module.
            var path = Path.Combine(folder, "ran.tplug");
            File.WriteAllBytes(path, Zip(
                "plugin.xml", "<plugin><name>Ran</name><guid>" + Guid.NewGuid() + "</guid></plugin>",
                "plugin.zip", Zip(
                    "plugindefinition.xml", "<plugin id=\"" + Guid.NewGuid() + "\" name=\"Ran\" type=\"script\"><metaData><key name=\"ScriptPath\">ran.py</key></metaData></plugin>",
                    "code/", "",
                    "code/ran.py", "import physical\nphysical.params['ran'] = 'yes'\n")));

            // The user confirms the installation prompt.
            var user = new Timer { Interval = 50 };
            user.Tick += (sender, e) =>
            {
                foreach (var prompt in Application.OpenForms.OfType<PluginInstallPrompt>().ToList())
                    ((Button)prompt.AcceptButton).PerformClick();
            };
            user.Start();
            TestDefinedPluginDefinition installed = null;
            try
            {
                DropOnThePlugInForm(path);
                installed = catalog.GetPlugins().OfType<TestDefinedPluginDefinition>().Single();

                var plugin = (IDataPlugin)PluginsService.LoadPlugin(installed, false);
                Assert.NotNull(plugin);
                var parameters = new Parameters();
                plugin.Init(new ProjectState(Guid.NewGuid()).DataStore, parameters, new global::Data.Core.Environment());
                plugin.Run();
                Assert.Equal("yes", parameters["ran"]);
            }
            finally
            {
                user.Dispose();
                catalog.Dispose();
                if (installed != null)
                    File.Delete(installed.PackagePath);
                Directory.Delete(folder, true);
            }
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
                Assert.Null(DropOnThePlugInForm(path));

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
