/*
 * Table layout for Email rows that reuses the MMS table layout but drops its name column.
 */
using Data.Models;
using Layouts;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayout(typeof(Email))]
    internal class EmailTableLayout : MmsTableLayout
    {
        public EmailTableLayout()
        {
            Columns.Remove(_nameColumnLayout);
        }
    }
}
