/*
 * Builds a table of installed TrueType font families from the system Fonts folder when Instance is
 * first read, together with an observable list of the same entries for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using Helpers.Types;

namespace WPFComponents.FontSelectControl
{
    public class FontsHelper
    {
        private static FontsHelper _instance;

        public Dictionary<string, FontData> FamilyFonts;

        public ObservableCollection<FontData> FontsList;

        private FontsHelper()
        {
            GetFontsFromDirectory();
        }

        public static FontsHelper Instance
        {
            get { return _instance ?? (_instance = new FontsHelper()); }
        }

        /// <summary>
        /// Each .ttf file is loaded into its own PrivateFontCollection and named after its first
        /// family, and a file that fails to load is logged and skipped. Only families that offer a
        /// Regular style are kept, and the first file found for a name wins. If the folder is
        /// missing, FamilyFonts stays empty and FontsList is not assigned.
        /// </summary>
        private void  GetFontsFromDirectory()
        {
            // Go through "Windows\Fonts" directory
            string dir = Environment.ExpandEnvironmentVariables( @"%systemroot%\Fonts\");
            FamilyFonts = new Dictionary<string, FontData>();
            if (!Directory.Exists(dir))
                return;

            var files = new DirectoryInfo(dir).GetFiles("*.ttf");
            foreach (FileInfo info in files)
            {
                var pfc = new PrivateFontCollection();
                try
                {
                    pfc.AddFontFile(info.FullName);
                }
                catch (Exception ex)
                {
                    global::Services.Logger.ServiceLog.Warning("Cant load font file:'{0}' Exists:{1}, Error:{2}",info.FullName,info.Exists,ex.ToString());
                    continue;
                }
                string name = pfc.Families[0].Name;
                if (pfc.Families[0].IsStyleAvailable(System.Drawing.FontStyle.Regular) &&
                    !FamilyFonts.ContainsKey(name))
                {
                    var fontData = new FontData
                    {
                        Name = name,
                        FontRegularPath = info.FullName
                    };
                    FamilyFonts.Add(name, fontData);
                }
            }
            FontsList = new ObservableCollection<FontData>(FamilyFonts.Select(f=>f.Value).Distinct());
        }

    }
}
