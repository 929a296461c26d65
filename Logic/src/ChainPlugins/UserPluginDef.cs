/*
 * A script plugin that carries a package path, a hash and a test flag, each stored in MetaData and
 * unset until assigned. IsTestPlugin uses the same string convention as MultiInputDumps: only the
 * stored text "True" reads as true. None of these setters raise PropertyChanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Logic.ChainPlugins
{
    [SuppressMessage(
      "Microsoft.Naming",
      "CA1710:IdentifiersShouldHaveCorrectSuffix",
      Justification = "I don't like it.")]
    public class UserPluginDef : ScriptPluginDef
    {
        public String PackagePath
        {
            get { return SafeGetMetaData<string>("PackagePath"); }
            set
            {
                MetaData["PackagePath"] = value;
            }
        }

        public String Hash
        {
            get { return SafeGetMetaData<string>("Hash"); }
            set
            {
                MetaData["Hash"] = value;
            }
        }

        public bool IsTestPlugin
        {
            get { return SafeGetMetaData<string>("IsTestPlugin") == "True"; }
            set
            {
                MetaData["IsTestPlugin"] = value.ToString();
            }
        }
    }
}
