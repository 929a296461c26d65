/*
 * A script plugin that also records a code path in MetaData under "CodePath". It reads as null
 * until assigned and raises no PropertyChanged.
 */
using System;

namespace Logic.ChainPlugins
{
    public class ProjectPluginDef : ScriptPluginDef
    {
        public String CodePath
        {
            get
            {
                return SafeGetMetaData<string>("CodePath");
            }
            set
            {
                MetaData["CodePath"] = value;
            }
        }
    }
}
