using System;
using System.Collections.Generic;

namespace Interfaces.Services
{
    /// <summary>
    /// Asks the user: a file to open or save, a folder, a string, a number or a date, or shows a
    /// message. The UI registers its implementation with the service manager.
    /// </summary>
    public interface IPromptsService
    {
        string OpenFile(IEnumerable<string> extensions);

        string OpenFile(params string[] extensions);

        string SelectFolder();

        string SelectFolder(string start);

        string SaveFile();

        void ShowMessage(string text, string caption);

        string GetString(string prompt);

        string GetString(string prompt, string defaultValue);

        string GetString(string description, string prompt, string defaultValue);

        long GetInteger(string prompt);

        long GetInteger(string prompt, long defaultValue);

        DateTime GetDateTime(string prompt);

        DateTime GetDateTime(string prompt, DateTime defaultValue);
    }
}
