/*
 * Presents a calendar entry with its subject as the title, its details as the subtitle, calendar
 * icons and a localized plural label.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(CalendarEntry))]
    public class CalendarEntryVM : ModelVM<CalendarEntry>
    {
        public CalendarEntryVM(CalendarEntry content)
            : base(content)
        {
        }
        /// <summary>
        /// Because Icon is set, ModelVM's SmallClassIcon returns this 16 pixel calendar image
        /// rather than the generic model icon.
        /// </summary>
        public override Bitmap Icon { get { return Icons.calendar_16; } }
        public override Bitmap ClassIcon { get { return Icons.calendar_32; } }

        public override string Title
        {
            get
            {
                return Content.Subject.Value; 
            }
        }
        public override string Subtitle
        {
            get
            {
                return Content.Details.Value;
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsCalendarEntryPlural");
            }
        }
    }
}
