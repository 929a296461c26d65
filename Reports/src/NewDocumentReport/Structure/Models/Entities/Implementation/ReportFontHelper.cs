using System.IO;
using Helpers.Types;
using Reports.NewDocumentReport.Writers.PDF;

namespace Reports.NewDocumentReport.Structure.Models.Entities.Implementation
{
    /// <summary>
    /// The font a PDF report is written with unless another is chosen: the system's Arial
    /// Unicode, else its Arial; with neither, a font with no file, for which the writer takes
    /// its built-in Helvetica.
    /// </summary>
    public static class ReportFontHelper
    {
        public static FontData DefaultFontData
        {
            get
            {
                if (File.Exists(Repo.FontArialUnicodePath))
                {
                    return new FontData { Name = "Arial Unicode MS", FontRegularPath = Repo.FontArialUnicodePath, IsDefault = true };
                }
                if (File.Exists(Repo.FontArialPath))
                {
                    return new FontData { Name = "Arial", FontRegularPath = Repo.FontArialPath, IsDefault = true };
                }
                return new FontData { Name = "Helvetica", IsDefault = true };
            }
        }
    }
}
