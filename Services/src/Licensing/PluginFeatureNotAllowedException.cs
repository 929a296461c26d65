/*
 * Exception that carries the name of a disallowed feature, and keeps the default exception
 * message.
 */
using System;

namespace Services.Licensing
{
    public class PluginFeatureNotAllowedException : Exception
    {
        public PluginFeatureNotAllowedException(String featureName)
        {
            FeatureName = featureName;
        }

        public String FeatureName { get; private set; }
    }
}
