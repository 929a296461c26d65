/*
 * Presents a cookie record, with a title combining the localized singular name, the cookie's own
 * name and its domain, and the cookie's value as the subtitle.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(Cookie))]
    public class CookieVM : ModelVM<Cookie>
    {
        public CookieVM(Cookie content)
            : base(content)
        {
        }

        public override Bitmap Icon { get { return ViewModels.Resources.Icons.cookies_16; } }
        public override Bitmap SmallClassIcon { get { return ViewModels.Resources.Icons.cookies_16; } }
        public override Bitmap ClassIcon { get { return ViewModels.Resources.Icons.cookies_32; } }

        public override string Title
        {
            get
            {
                // Missing pieces are substituted: no name uses the GlobalUnnamed resource and no
                // domain an empty string, so cookie sid on host h gives "<singular>: sid (h)",
                // while one with no domain keeps a trailing space.
                return string.Format("{0}: {1} {2}", Name, 
                    Content.Name.HasContent ? Content.Name.Value : Common.Resources.ResourceService.GetString("GlobalUnnamed"), 
                    Content.Domain.HasContent ? string.Format("({0})", Content.Domain.Value) : "");
            }
        }
        public override string Subtitle
        {
            get
            {
                return Content.Value.Value;
            }
        }

        public override string Name
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsCookieSingle");
            }
        }
        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsCookiePlural");
            }
        }
    }
}
