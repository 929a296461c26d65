/*
 * Presents a log entry with its source field as the title, an empty subtitle, log icons and a
 * localized plural label.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(LogEntry))]
    public class LogEntryVM : ModelVM<LogEntry>
    {
        public LogEntryVM(LogEntry content)
            : base(content)
        {
        }

        public override Bitmap ClassIcon { get { return Icons.logentry_32; } }
        /// <summary>
        /// ModelVM's SmallClassIcon picks up this 16 pixel image, so the small class icon is the
        /// log image rather than the generic model icon.
        /// </summary>
        public override Bitmap Icon { get { return Icons.logentry_16; } }

        public override string Title
        {
            get
            {
                return Content.Source.Value; 
            }
        }
        public override string Subtitle
        {
            get
            {
                return "";
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsLogEntryPlural");
            }
        }
    }
}
