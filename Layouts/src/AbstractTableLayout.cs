/*
 * Base class for table layouts. Subclasses fill the protected Columns and Images lists and set
 * RowHeight. The explicit ITableLayout members hand those same lists and value to interface
 * callers as enumerables.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Plugins;

namespace Layouts
{
    public abstract class AbstractTableLayout : ITableLayout, IPlugin
    {

        private const int ROW_HEIGHT_DEFAULT = 0;
        protected AbstractTableLayout()
        {
            Columns= new List<ColumnLayout>();
            Images = new List<ImageEntry>(); 
            // RowHeight starts at zero unless a subclass assigns another value.
            RowHeight=ROW_HEIGHT_DEFAULT;
        }

        protected List<ColumnLayout> Columns { get; private set; }

        protected List<ImageEntry> Images { get; private set; }

        protected int RowHeight { get; set; }

        IEnumerable<ColumnLayout> ITableLayout.Columns
        {
            get { return Columns; }
        }

        IEnumerable<ImageEntry> ITableLayout.Images
        {
            get { return Images; }
        }

        int ITableLayout.RowHeight
        {
            get { return RowHeight; }
        }
    }
}
