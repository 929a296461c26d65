using System;

namespace Logic.Sessions
{
    [Serializable]
    public class SessionCurrentSettings
    {
        /// <summary>
        /// Session should re-select itself or not..
        /// In case that user doesn't define it one way or the other this is the default
        /// </summary>
        public bool CheckAllByDefault { get; set; }

        public Boolean RecoverDeletedData { get; set; }

        public Boolean ContainsGarbage { get; set; }

        public Version ProductVersion { get; set; }
    }
}
