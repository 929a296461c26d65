/*
 * A plugin backed by a script whose path is kept in MetaData under "ScriptPath". The constructor
 * sets it to empty, so a new instance reads "" rather than null. Its setter raises no
 * PropertyChanged.
 */
using System;
using Logic.Chains;

namespace Logic.ChainPlugins
{
    public class ScriptPluginDef : PluginDef
    {
        public ScriptPluginDef()
        {
            ScriptPath = String.Empty;
        }

        public String ScriptPath
        {
            get { return SafeGetMetaData<string>("ScriptPath"); }
            set
            {
                MetaData["ScriptPath"] = value;
            }
        }
    }
}
