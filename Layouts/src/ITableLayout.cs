/*
 * Contract a table layout plugin meets: images, column layouts and a row height, all get-only.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Plugins;

namespace Layouts
{
    public interface ITableLayout : IPlugin
    {
         IEnumerable<ImageEntry> Images { get; }
         IEnumerable<ColumnLayout> Columns { get; }
         int RowHeight { get; }
        

    }
}
