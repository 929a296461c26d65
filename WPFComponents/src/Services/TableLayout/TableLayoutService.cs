/*
 * Applies a table layout to a table. The layout is found among ITableLayout plugins by its
 * TableLayoutAttribute, and applying it adds its images, configures and reorders matching columns,
 * and sets the row height. AddLayout caches the result per type in a static dictionary, including
 * null when no plugin matches, so each type is searched once. SetColumns numbers the laid-out
 * columns after all existing positions, then gives the next numbers to any column whose Position
 * is still negative.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Common.Resources;
using Components.TableView;
using Components.TableView.Model;
using Layouts;
using Logic.Services.Plugins;
using Services.Logger;
using Services.Trace;
using Utils.Collections;
using WPFComponents.Properties;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.Services.TableLayout
{
	public static class TableLayoutService
	{
		/// <summary>
		/// Maps a layout type to its loaded plugin, or to null when none was found.
		/// </summary>
		private static readonly Dictionary<Type, ITableLayout> _layouts = new Dictionary<Type, ITableLayout>();

		public static void SetTableLayout(Table table, Type type)
		{
			ITableLayout layout = AddLayout(type);
			if (layout != null)
			{
				LoadImages(table, layout.Images);
				SetColumns(table, layout.Columns);
				table.Rows.RowHeight = layout.RowHeight;
			}
			else
			{
				TraceService.Trace(TraceLevel.Warning, "Can't set table layout type \"{0}\" - layout was not found", type.ToString());
			}
		}

		/// <summary>
		/// Orders columns by Position, with null sorting first; two nulls compare equal.
		/// </summary>
		public static int CompareColumnsByPosition(Column x, Column y)
		{
			if (ReferenceEquals(x, null))
			{
				return ReferenceEquals(y, null) ? 0 : -1;
			}

			if (ReferenceEquals(y, null))
			{
				return 1;
			}

			return x.Position.CompareTo(y.Position);
		}

		public static ITableLayout AddLayout(Type type)
		{
			ITableLayout layout;
			if (!_layouts.TryGetValue(type, out layout))
			{
				// Picks the first plugin type with a TableLayoutAttribute whose Type equals the
				// requested type; later matches are ignored.
				Type pluginType =
				PluginsService.GetAvailablePlugins<ITableLayout>().FirstOrDefault(
					t =>
					t.GetCustomAttributes(typeof(TableLayoutAttribute), false).OfType<TableLayoutAttribute>().Any(
						a => a != null && a.Type == type));

				if (pluginType != null)
				{
					layout = PluginsService.LoadPlugin<ITableLayout>(pluginType);
				}

				// The null is cached too, so a type without a plugin is never searched again.
				_layouts[type] = layout;
			}

			return layout;
		}

		private static void LoadImages(Table table, IEnumerable<ImageEntry> images)
		{
			if (images != null)
			{
				foreach (ImageEntry entry in images)
				{
					try
					{
						// Each image is read from the Resources class by name and added under its
						// key. A failing entry is traced and skipped without stopping the rest.
						Image bitmap = (Image)Resources.ResourceManager.GetObject(entry.Name);
						table.ImageList.Images.Add(entry.Key, bitmap);
					}
					catch (Exception ex)
					{
						TraceService.Trace(TraceLevel.Error, "Failed to load table layout image: \"{0}\"", entry.Name);
						ServiceLog.Error(ex);
					}
				}
			}
		}

		private static void SetColumns(Table table, IEnumerable<ColumnLayout> columnLayouts)
		{
			// Starts numbering after the highest existing Position: positions 0, 3 and -1 give 4.
			// With no columns, numbering starts at 0.
			int position = table.Columns.Aggregate(0, (current, column) => Math.Max(current, column.Position + 1));

			if (columnLayouts != null)
			{
				foreach (ColumnLayout columnLayout in columnLayouts)
				{
					// Columns are matched on Title before Caption renames them. They receive
					// positions in the order of the layout entries.
					foreach (Column column in table.Columns.Where(x => x.Title == columnLayout.Name))
					{
						// A negative Width keeps the column's current width.
						if (columnLayout.Width >= 0)
						{
							column.Width = columnLayout.Width;
						}

						if (!string.IsNullOrEmpty(columnLayout.Caption))
						{
							column.Title = columnLayout.Caption;
						}

						column.Position = position++;
						column.DataMember = columnLayout.Name;
						switch (columnLayout.Type)
						{
							case Layouts.ColumnType.Date:
								column.Type = Components.TableView.Model.ColumnType.Date;
								break;
							case Layouts.ColumnType.String:
								column.Type = Components.TableView.Model.ColumnType.String;
								break;
							case Layouts.ColumnType.Image:
								column.Type = Components.TableView.Model.ColumnType.Image;
								break;
							case Layouts.ColumnType.Number:
								column.Type = Components.TableView.Model.ColumnType.Number;
								break;
							// Button clicks are wired only when the layout is a ColumnLayout<Row>.
							case Layouts.ColumnType.Button:
								column.Type = Components.TableView.Model.ColumnType.Button;
								var buttonLayout = columnLayout as ColumnLayout<Row>;
								if (buttonLayout != null)
								{
									column.OnColumnButtonClicked += buttonLayout.ColumnButtonClicked;
								}
								break;
							default:
								column.Type = Components.TableView.Model.ColumnType.String;
								break;
						}

						if (columnLayout.InferredColor != Color.Empty)
						{
							column.InferredColor = columnLayout.InferredColor;
						}

						if (columnLayout.SplitColumns)
						{
							column.SplitMultiValue = true;
						}

						if (columnLayout.ValueFormatter != null)
						{
							// The formatter is rebuilt from its MethodInfo alone, so any target
							// object of the original delegate is not carried over.
							column.ValueFormatter = (CellValueFormatterDelegate) Delegate.CreateDelegate(typeof (CellValueFormatterDelegate), columnLayout.ValueFormatter.Method);
						}

						if (columnLayout.HideIfEmpty)
						{
							column.HideIfEmpty = true;
						}
					}
				}
			}

			// Any column that still has a negative Position is appended after the laid-out
			// columns.
			foreach (Column column in table.Columns)
			{
				if (column.Position < 0)
				{
					column.Position = position++;
				}
			}
		}
	}
}
