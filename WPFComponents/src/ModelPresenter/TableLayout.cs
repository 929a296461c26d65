/*
 * Stores a table's saved layout: its columns, row height, version and four side panes, plus a flag
 * that says whether anything changed. Merge takes in another layout. It adds and replaces columns
 * by name, removes columns the other layout lacks, then copies pane settings. HasChanges combines
 * this layout's own flag with the panes' flags, and ResetChanges clears all of them. Pane changes
 * are recorded by the PaneLayout setters, so merging an identical pane leaves the flags unset.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Resources;
using Data.Core;
using Data.Models;
using WPFComponents.WPFGrid;

namespace WPFComponents.ModelPresenter
{
    public class TableLayout
    {
        private bool _hasChanges;

        public TableLayout(string layoutName, Version ver = null)
        {
            LayoutName = layoutName;
            Columns = new List<ColumnDescriptor>();
            // The row height starts as NaN, not null.
            RowHeight = Double.NaN;
            SaveChanges = true;
            Ver = ver;
            //Make default panes
            Panes = new Dictionary<PaneTypes, PaneLayout>()
                {
                    {PaneTypes.Left, new PaneLayout()},
                    {PaneTypes.Top, new PaneLayout()},
                    {PaneTypes.Right, new PaneLayout()},
                    {PaneTypes.Bottom, new PaneLayout()}
                };
        }

        public string LayoutName
        {
            get;
            private set;
        }

        public double? RowHeight
        {
            get;
            private set;
        }

        public Version Ver
        {
            get;
            private set;
        }

        public List<ColumnDescriptor> Columns
        {
            get;
            private set;
        }

        public Dictionary<PaneTypes, PaneLayout> Panes
        {
            get;
            set;
        }

        public bool SaveChanges
        {
            get;
            set;
        }

        public TableLayout Default
        {
            get;
            set;
        }

        public bool HasChanges
        {
            get
            {
                // Once true, the flag stays true until it is assigned false. Pane flags are
                // checked only while it is false, and any changed pane sets it.
                if (!_hasChanges)
                {
                    foreach (var it in Panes)
                    {
                        if (it.Value.HasChanges)
                        {
                            _hasChanges = true;
                            break;
                        }
                    }
                }
                return _hasChanges;
            }
            set { _hasChanges = value; }
        }

        private void MergeColumn(IList<ColumnDescriptor> columns)
        {
            int posIndex = -1;
            HashSet<string> addedColumns = new HashSet<string>();
            // First pass: a new column name is inserted at the position it has in the incoming
            // list. A known name whose descriptor differs is replaced in place. Replacing does not
            // set HasChanges; only inserts and removals do. Every incoming name is collected so
            // the second pass knows which columns to keep.
            for (int i = 0; i < columns.Count; i++)
            {
                addedColumns.Add(columns[i].Name);
                posIndex = GetIndexByName(columns[i].Name);
                if (posIndex < 0)// Find adding column
                {
                    Columns.Insert(i, columns[i]);
                    HasChanges = true;
                }
                else
                {
                    if (!Columns[posIndex].Equals(columns[i])) //Is not equals
                    {
                        Columns[posIndex] = columns[i];
                    }
                }
            }
            //remove old column from setting and save state

            if (Columns.Count != columns.Count)
            {
                // Second pass: each column whose name is not in the incoming list is removed.
                // Stepping i back after a removal keeps the shifted column from being skipped, and
                // the loop stops once the counts agree. Example: with existing A, B, C and
                // incoming B, D, the first pass gives A, D, B, C; this pass removes A and C,
                // leaving D, B.
                for (int i = 0; i < Columns.Count; i++)
                {
                    if (!addedColumns.Contains(Columns[i].Name))
                    {
                        Columns.RemoveAt(i);
                        HasChanges = true;
                        if (Columns.Count == columns.Count)
                        {
                            break;
                        }
                        i--;
                    }
                }
            }
        }

        private void MergePanes(Dictionary<PaneTypes, PaneLayout> panes)
        {
            PaneLayout layout = null;
            foreach (var pane in panes)
            {
                // A pane type not present here is added as a clone, so later changes to the
                // incoming layout do not reach this one. An existing pane is updated through its
                // setters, which flag a change only when its size or open state differs.
                if (!Panes.TryGetValue(pane.Key, out layout))
                {
                    Panes.Add(pane.Key, pane.Value.Clone());
                }
                else
                {
                    layout.ContentType = pane.Value.ContentType;
                    layout.Size = pane.Value.Size;
                    layout.IsOpen = pane.Value.IsOpen;
                }
            }
        }

        public void Merge(TableLayout layout)
        {
            // Columns are merged before panes. Neither step touches LayoutName, RowHeight, Ver,
            // SaveChanges or Default.
            MergeColumn(layout.Columns);
            MergePanes(layout.Panes);
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. A null or empty name returns -1 without
        /// searching, so such a column always counts as new during a merge.
        /// </summary>
        private int GetIndexByName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    if (Columns[i].Name == name)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public void ResetChanges()
        {
            // Pane flags are cleared along with this layout's own flag; otherwise the getter would
            // set it again from a pane on the next read.
            foreach (var pane in Panes.Values)
            {
                pane.HasChanges = false;
            }
            HasChanges = false;
        }

    }
}
