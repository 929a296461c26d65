/*
 * Opens the USB dumper dialog only when the current Windows identity is in the built-in
 * Administrators role; otherwise shows an error message box. The role check returns false when no
 * identity is available or when UnauthorizedAccessException is thrown, which is logged.
 */
using Common.Resources;
using WPFComponents.Services.USBDumper.View;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using System;
using System.Security.Principal;
using System.Windows.Forms;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// The open USBDumper command.
    /// </summary>
    class USBDumperCommand : Core.ICommand
    {
        /// <summary>
        /// Runs the command.
        /// </summary>
        public void Run()
        {            
            // A new dialog is created and shown on each run.
            if (IsUserAdministrator())
            {
                var USBDumperDialog = new USBDumperDialog();
                USBDumperDialog.Show();
            }
            else
            {
                MessageService.Show(ResourceService.GetString("GlobalRunAsAdministrator"),
                                ResourceService.GetString("GlobalError"),
                                MessageInput.OK,
                                MessageType.Error);
            }
        }

        /// <summary>
        /// Checks whether the User Is running as Administrator
        /// </summary>
        /// <returns>Returns true if the user has Administrator credentials</returns>

        private static bool IsUserAdministrator()
        {
            bool isAdmin;
            try
            {
                // A null identity counts as not an administrator.
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                if (user == null)
                {
                    return false;
                }
                var principal = new WindowsPrincipal(user);
                // Checks the built-in Administrators group role of the current identity.
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException ex)
            {
                // Only UnauthorizedAccessException is caught and treated as not an administrator;
                // other exceptions reach the caller.
                isAdmin = false;
                ServiceLog.Error(ex);
            }
            return isAdmin;
        }
    }
}
