using System;
using Microsoft.Win32;
using Zalvetor.Common.Services.Infrastructure;

namespace Services.DialogSavePath
{
    /// <summary>
    /// Remembers, for each caller and dialog, the last path the user chose there, so the dialog
    /// can start from it next time. The paths are kept under the program's user registry key, in
    /// DialogSavePaths, one value per caller and dialog.
    /// </summary>
    public static class DialogSavePathService
    {
        public const string KeyName = "DialogSavePaths";

        /// <summary>
        /// The last path saved for the caller and dialog; null when there is none.
        /// </summary>
        public static string GetSavedPath(Type caller, Type dialogType)
        {
            using (var key = OpenKey())
            {
                return key == null ? null : key.GetValue(GetValueName(caller, dialogType)) as string;
            }
        }

        /// <summary>
        /// Keeps the path for the caller and dialog; an empty path forgets the one kept.
        /// </summary>
        public static void SavePath(string path, Type caller, Type dialogType)
        {
            using (var key = OpenKey())
            {
                if (key == null)
                {
                    return;
                }
                var name = GetValueName(caller, dialogType);
                if (string.IsNullOrEmpty(path))
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, path);
                }
            }
        }

        internal static string GetValueName(Type caller, Type dialogType)
        {
            if (caller == null)
            {
                throw new ArgumentNullException("caller");
            }
            if (dialogType == null)
            {
                throw new ArgumentNullException("dialogType");
            }
            return caller.FullName + "|" + dialogType.FullName;
        }

        private static RegistryKey OpenKey()
        {
            var application = ServiceManager.Get<Application.ApplicationService>();
            if (application != null)
            {
                using (var root = application.RegistryUserRoot)
                {
                    if (root != null)
                    {
                        return root.CreateSubKey(KeyName);
                    }
                }
            }
            return Registry.CurrentUser.CreateSubKey(@"Software\" + KeyName);
        }
    }
}
