/*
 * Reads and writes the spreadsheet styles part: number formats, fonts, fills, borders, cell format
 * records, named cell styles, differential formats, table styles and the color palette. Reading
 * takes two passes. readColors walks the stylesheet and loads only the theme and indexed colors;
 * the full ReadXml pass then parses everything and turns numFmtId, fontId, fillId, borderId and
 * xfId indices into objects. Writing runs the other way: it numbers the StyleRecords, gathers
 * tables of distinct fonts, fills, borders and custom number formats, writes those lists, and then
 * writes each cellXfs entry as indices into them. Differential style records are collected from
 * across the workbook and written as dxfs.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Media;
using System.Xml;

using Office.Core;
using Office.Core.Serialization;
using Office.Spreadsheet.Internals;
using Office.Spreadsheet.PivotTable;

namespace Office.Spreadsheet
{
	public sealed class StyleSheet : IOfficeXmlSerializable
	{
		private const string xmlName = "styleSheet";
		/// <summary>
		/// Palette overrides read from indexedColors; GetIndexedColor falls back to StandardPalette
		/// for any index past the end of this list.
		/// </summary>
		private readonly List<Color> _indexedColors = new List<Color>();
		/// <summary>
		/// Custom number formats keyed by the numFmtId read from numFmts; getFormat looks here
		/// before it asks StandardFormats.
		/// </summary>
		private readonly Dictionary<int, Format> _numberFormats = new Dictionary<int, Format>();
		private readonly Workbook _workbook;
		/// <summary>
		/// The first font read from fonts. On write it always takes font index 0, and an empty Font
		/// is created if none was read.
		/// </summary>
		private Font _defaultFont;
		/// <summary>
		/// Cell format records (cellXfs). WriteXml sets each record's Id to its position in this
		/// list.
		/// </summary>
		private HashList<StyleRecord> _styleRecords = new HashList<StyleRecord>();
		private HashList<CellStyle> _styles = new HashList<CellStyle>();
		private List<TableStyle> _tableStyles = new List<TableStyle>();
		/// <summary>
		/// Stays null until a colors element is read.
		/// </summary>
		private List<Color> _themeColors;

		public StyleSheet(Workbook workbook)
		{
			_workbook = workbook;
			// Starts with two records, one for each default fill (none and gray125).
			_styleRecords = new HashList<StyleRecord>(getDefaultStyleRecord());
		}

		public List<CellStyle> BuiltInStyles
		{
			get
			{
				// Each call parses the embedded StyleResources.Styles XML into a new StyleSheet,
				// so the returned styles are new objects and are not shared with this stylesheet.
				// Colors are read in a first pass, then the same XML is read again in full.
				var builtInStyles = new List<CellStyle>();
				var styleSheet = new StyleSheet(_workbook);
				string styleXml = StyleResources.Styles;
				using (XmlReader reader = new XmlTextReader(new System.IO.StringReader(styleXml)))
				{
					var context = new ReadContext(reader, null,
					                              "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
					_workbook.AddToReadContext(context);
					styleSheet.readColors(context);
				}
				using (XmlReader reader = new XmlTextReader(new System.IO.StringReader(styleXml)))
				{
					var context = new ReadContext(reader, null,
					                              "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
					_workbook.AddToReadContext(context);
					styleSheet.readXml(context);
					foreach (CellStyle style in styleSheet.Styles)
					{
						builtInStyles.Add(style);
					}
				}
				return builtInStyles;
			}
		}

		internal HashList<StyleRecord> StyleRecords
		{
			get { return _styleRecords; }
			private set { _styleRecords = value; }
		}

		internal HashList<CellStyle> Styles
		{
			get { return _styles; }
			set { _styles = value; }
		}

		public List<Color> IndexedColors
		{
			get { return _indexedColors; }
		}

		public List<Color> ThemeColors
		{
			get { return _themeColors; }
		}

		public List<TableStyle> TableStyles
		{
			get { return _tableStyles; }
			set { _tableStyles = value; }
		}

		private ExtensionElement Extension { get; set; }

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				c.PassAttributes();

				// Resets state so that a second read does not mix with the first; the two default
				// records return until cellXfs replaces them.
				_numberFormats.Clear();
				_styleRecords = new HashList<StyleRecord>(getDefaultStyleRecord());

				if (c.ReaderLocalName == "numFmts")
				{
					using (ReadContext c1 = c.Read("numFmts"))
					{
						while (c1.ReaderLocalName == "numFmt")
						{
							var f = c1.ReadElement<InternalNumberFormat>();
							// Dictionary.Add throws if two numFmt elements share an id.
							_numberFormats.Add(f.Id, Format.Parse(f.Code));
						}
					}
				}

				#region Font

				var fonts = new List<Font>();
				if (c.ReaderLocalName == "fonts")
				{
					using (ReadContext c1 = c.Read("fonts"))
					{
						while (c1.ReaderLocalName == "font")
						{
							var font = new Font();
							font.ReadXml(c1);
							fonts.Add(font);
						}
					}
                                   // The first font in the list becomes the default font that
                                   // WriteXml places at index 0.
                                   if (fonts.Count > 0)
                                   {
                                        _defaultFont = fonts[0];
                                   }
				}

				#endregion

				#region Fill

				var fills = new List<Fill>();
				if (c.ReaderLocalName == "fills")
				{
					using (ReadContext c1 = context.Read("fills"))
					{
						while (c1.ReaderLocalName == "fill")
						{
							fills.Add(Fill.ReadFill(c1));
						}
					}
				}

				#endregion

				#region Border

				var borders = new List<Borders>();
				if (c.ReaderLocalName == "borders")
				{
					using (ReadContext c1 = c.Read("borders"))
					{
						while (c1.ReaderLocalName == "border")
						{
							borders.Add(c1.ReadElement<Borders>());
						}
					}
				}

				#endregion

				#region CellStyle

				var cellStyleXfs = new List<StyleRecord>();
				if (c.ReaderLocalName == "cellStyleXfs")
				{
					using (ReadContext c1 = context.Read("cellStyleXfs"))
					{
						while (c1.ReaderLocalName == "xf")
						{
							var sr = new StyleRecord();

							// A number format is applied only when applyNumberFormat is one of the
							// values shouldApply accepts and numFmtId is present.
							if (shouldApply(c1, "applyNumberFormat") && c1.GetOptionalString("numFmtId") != null)
							{
							    sr.Format = getFormat(c1.GetInteger("numFmtId"));
							}

							// For cellStyleXfs, either attribute being present is enough. Only
							// presence is tested, not the value. The id is a position in the fonts
							// list read above, so an id past its end throws.
							if (c1.GetOptionalString("applyFont") != null ||
							    c1.GetOptionalString("fontId") != null)
							{
								sr.Font = fonts[c1.GetInteger("fontId")];
							}

							if (c1.GetOptionalString("applyFill") != null ||
							    c1.GetOptionalString("fillId") != null)
							{
								sr.Background = fills[c1.GetInteger("fillId")];
							}

							if (c1.GetOptionalString("applyBorder") != null ||
							    c1.GetOptionalString("borderId") != null)
							{
								sr.Borders = borders[c1.GetInteger("borderId")];
							}

							// StyleRecord reads its remaining attributes and children itself.
							sr.ReadXml(c1);
							cellStyleXfs.Add(sr);
						}
					}
				}

				#endregion

				#region CellXf

				// Clears the default records unconditionally, so a stylesheet without cellXfs ends
				// up with no style records.
				_styleRecords = new HashList<StyleRecord>();
				if (c.ReaderLocalName == "cellXfs")
				{
					using (ReadContext c1 = c.Read("cellXfs"))
					{
						// Only the first xf takes fontId, fillId or borderId without the matching
						// apply attribute. Later records need applyFont, applyFill or applyBorder
						// to be present, whatever its value.
						bool first = true;
						while (c1.ReaderLocalName == "xf")
						{
							var sr = new StyleRecord();
							if (shouldApply(c1, "applyNumberFormat") && c1.GetOptionalString("numFmtId") != null)
							{
							    sr.Format = getFormat(c1.GetInteger("numFmtId"));
							}

							if (c1.GetOptionalString("applyFont") != null ||
							    (first && c1.GetOptionalString("fontId") != null))
							{
								sr.Font = fonts[c1.GetInteger("fontId")];
							}

							if (c1.GetOptionalString("applyFill") != null ||
							    (first && c1.GetOptionalString("fillId") != null))
							{
								sr.Background = fills[c1.GetInteger("fillId")];
							}

							if (c1.GetOptionalString("applyBorder") != null ||
							    (first && c1.GetOptionalString("borderId") != null))
							{
								sr.Borders = borders[c1.GetInteger("borderId")];
								// The raw border index is kept alongside the resolved Borders
								// object.
								sr.BorderId = c1.GetInteger("borderId");
							}

							if (c1.GetOptionalString("xfId") != null)
							{
							    // xfId is a position in the cellStyleXfs list built above, which
							    // links this cell format to its parent style format.
							    sr.Parent = cellStyleXfs[c1.GetInteger("xfId")];
							}

							sr.ReadXml(c1);
							_styleRecords.Add(sr);
							first = false;
						}
					}
				}

				#endregion

				#region CellStyle

				if (c.ReaderLocalName == "cellStyles")
				{
					using (ReadContext c1 = c.Read("cellStyles"))
					{
						while (c1.ReaderLocalName == "cellStyle")
						{
							var cs = new CellStyle();
							// The named style gets the cellStyleXfs list so that it can resolve
							// its own xf reference by position.
							cs.ReadXml(c1, cellStyleXfs);
							Styles.Add(cs);
						}
					}
				}

				#endregion

				List<DifferentialStyleRecord> dxfs = c.ReadOptionalListElement<DifferentialStyleRecord>("dxfs", "dxf");
				// The resolver comes from data attached to the context. When there is none, a
				// local one is created so that the dxfs list is still passed to Initialize.
				var resolver = c.GetData<DifferentialStyleRecordResolver>();
				if (resolver == null)
				{
					resolver = new DifferentialStyleRecordResolver(0);
				}
				resolver.Initialize(dxfs);

				_tableStyles = c.ReadOptionalListElement<TableStyle>("tableStyles", "tableStyle");

				#region Colors

				if (c.ReaderLocalName == "colors")
				{
					using (ReadContext c1 = c.Read("colors"))
					{
						_themeColors = new List<Color>();
						if (c1.ReaderLocalName == "themeColors")
						{
							using (ReadContext cThemeColors = c1.Read("themeColors"))
							{
								while (cThemeColors.ReaderLocalName == "rgbColor")
								{
									using (ReadContext cIndexColors = cThemeColors.Read("rgbColor"))
									{
										// The rgb text is prefixed with "#" and parsed by
										// ColorConverter. Eight hex digits are read as ARGB, so
										// the alpha from the file is kept here.
										_themeColors.Add((Color) ColorConverter.ConvertFromString("#" + cIndexColors.GetString("rgb")));
									}
								}
							}
						}

						_indexedColors.Clear();
						if (c1.ReaderLocalName == "indexedColors")
						{
							using (ReadContext cIndexColors = c1.Read("indexedColors"))
							{
								while (cIndexColors.ReaderLocalName == "rgbColor")
								{
									using (ReadContext cIndexColor = cIndexColors.Read("rgbColor"))
									{
										IndexedColors.Add((Color) ColorConverter.ConvertFromString("#" + cIndexColor.GetString("rgb")));
									}
								}
							}
						}
						
						// mruColors is skipped.
						c1.EatForNow("mruColors");
					}
				}

				#endregion
				Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		/// <summary>
		/// Returns true only for "1", "true" or "t". A missing attribute or any other value gives
		/// false.
		/// </summary>
		private static bool shouldApply(ReadContext context, string applynumberformat)
		{
			var value = context.GetOptionalString(applynumberformat);
			switch(value)
			{
				case "1":
				case "true":
				case "t":
					return true;
				case "0":
				case "false":
				case "f":
					return false;
				default:
					return false;
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			// Records are numbered 0..n-1 in list order, which is the same order cellXfs is
			// written in below.
			int i = 0;
			foreach (StyleRecord sr in _styleRecords)
			{
				sr.Id = i++;
			}

			using (WriteContext c = context.Write(xmlName))
			{
				#region TOC

				// Lookup tables that map each distinct font, fill, border and format code to the
				// index written in cellXfs.
				var fonts = new Dictionary<Font, int>();
				var fills = new HashList<Fill>();
				var numberFormats = new Dictionary<string, int>();
				{
					// The two default fills are added first, so they always get fill ids 0 and 1.
					foreach (Fill fill in getDefaultFills())
					{
						fills.Add(fill);
					}
					
					// An empty Borders always takes border id 0.
					var borders = new Dictionary<Borders, int>
					              	{
					              		{new Borders(), 0}
					              	};

                    if (_defaultFont == null)
                    {
                        _defaultFont = new Font();
                    }

					if (_defaultFont != null)
					{
						// The default font is added while the table is empty, so it gets index 0.
						fonts.Add(_defaultFont, fonts.Count);
					}

					if (_styleRecords == null)
					{
						StyleRecords = new HashList<StyleRecord>();
						StyleRecords.Add(new StyleRecord());
					}

					foreach (StyleRecord sr in StyleRecords)
					{
						if (sr.Font != null)
						{
							// PreWriteXml runs on every record's font before any font is added to
							// the table.
							sr.Font.PreWriteXml(context);
						}
					}

					foreach (StyleRecord sr in StyleRecords)
					{
						if (sr.Format != null)
						{
                            // Codes that StandardFormats knows keep their standard id. Other codes
                            // get ids from 170 upward in the order first seen: the first custom
                            // code gets 170 and the second 171. A repeated code reuses its id.
                            if(!numberFormats.ContainsKey(sr.Format.Code) && StandardFormats.GetFormatId(sr.Format.Code) == -1)
                            {
                                numberFormats.Add(sr.Format.Code, numberFormats.Count + 170);
                            }
						}

						// Keyed by the Font itself, so fonts that compare equal share one fontId.
						if (sr.Font != null && !fonts.ContainsKey(sr.Font))
						{
							fonts.Add(sr.Font, fonts.Count);
						}

						if (sr.Background != null && !fills.Contains(sr.Background))
						{
							fills.Add(sr.Background);
						}

						if(sr.Borders != null && !borders.ContainsKey(sr.Borders))
						{
							borders.Add(sr.Borders, borders.Count);
						}
					}

                    using (WriteContext c1 = c.Write("numFmts"))
                    {
                        c1.SetInteger("count", numberFormats.Count);

                        foreach (var kvp in numberFormats)
                        {
                            var f = new InternalNumberFormat(kvp.Key, kvp.Value);
                            c1.WriteElement(f);
                        }
                    }

					using (WriteContext c1 = c.Write("fonts"))
					{
                        c1.SetInteger("count", fonts.Count);
                        // Sorting by the assigned index makes the written order match the fontId
                        // values used in cellXfs.
                        var fontset = new List<KeyValuePair<Font, int>>(fonts);
						fontset.Sort(compareKeys);
						foreach (var kvp in fontset)
						{
							context.WriteElement(kvp.Key);
						}
					}

					using (WriteContext c1 = c.Write("fills"))
					{
						c1.SetInteger("count", fills.Count);
						int bg = 0;
						foreach (Fill fill in fills)
						{
							// Fill ids are set here as the fills are written. The cellXfs section
							// below reads them back, so fills must be written before it.
							fill.Id = bg++;
							fill.WriteXmlCore(c1);
						}
					}

					using (WriteContext c1 = c.Write("borders"))
					{
						c1.SetInteger("count", borders.Count);
						foreach (Borders border in borders.Keys)
						{
							c1.WriteElement(border);
						}
					}
					
					using (WriteContext ccellXfs = context.Write("cellXfs"))
					{
						// The count equals the number of records, and each xf takes the position
						// its Id was given above.
						ccellXfs.SetInteger("count", StyleRecords.Count);
						foreach (StyleRecord styleRecord in StyleRecords)
						{
							using (WriteContext c1 = ccellXfs.Write("xf"))
							{
								if (styleRecord.Format != null)
								{
									c1.SetBoolean("applyNumberFormat", true);
									// Same rule as when the table was built: standard codes keep
									// their id, others use the number assigned from 170.
									int id = StandardFormats.GetFormatId(styleRecord.Format.Code);
									if(id == -1)
                                    {
                                        id = numberFormats[styleRecord.Format.Code];
                                    }
                                    c1.SetInteger("numFmtId", id);
								}

								if (styleRecord.Font != null)
								{
									c1.SetBoolean("applyFont", true);
									c1.SetInteger("fontId", fonts[styleRecord.Font]);
								}

								if (styleRecord.Background != null)
								{
									c1.SetBoolean("applyFill", true);
									// GetItem returns the stored fill that equals this background,
									// whose Id was set in the fills loop.
									c1.SetInteger("fillId", fills.GetItem(styleRecord.Background).Id);
								}

								if (styleRecord.Borders != null)
								{
									c1.SetBoolean("applyBorder", true);
									c1.SetInteger("borderId", borders[styleRecord.Borders]);
								}

								// StyleRecord writes its own remaining attributes and children
								// inside the xf element opened above.
								ccellXfs.WriteElement(styleRecord);
							}
						}
					}

					// The differential record table is taken from the context and stored back
					// under its runtime type, so that later writers can find the same table.
					var dds = context.GetData<WriteObjectTable<DifferentialStyleRecord>>();
					context.SetData(dds.GetType(), dds);

					// Null entries from the sources are skipped. Each added record's position in
					// dds is its dxf index.
					foreach (DifferentialStyleRecord dxf in getDifferentialStyleRecords())
					{
						if (dxf == null)
						{
							continue;
						}
						dds.Add(dxf);
					}

					// dxfs is written only when at least one record was collected; tableStyles
					// follows the same rule.
					if (dds.Count > 0)
					{
						using (WriteContext cDxfs = c.Write("dxfs"))
						{
							foreach (DifferentialStyleRecord record in dds)
							{
								cDxfs.WriteElement(record);
							}
						}
					}

					if (TableStyles.Count > 0)
					{
						using (WriteContext cTableStyles = c.Write("tableStyles"))
						{
							cTableStyles.SetInteger("count", TableStyles.Count);
							foreach (TableStyle tableStyle in this.TableStyles)
							{
								cTableStyles.WriteElement(tableStyle);
							}
						}
					}

					c.WriteOptionalElement(this.Extension);
				}
				#endregion
			}
		}

		#region Other Methods
		#region Utility Methods
		/// <summary>
		/// One default record for each default fill, in the same order as getDefaultFills.
		/// </summary>
		private static IEnumerable<StyleRecord> getDefaultStyleRecord()
		{
			foreach (Fill fill in getDefaultFills())
			{
				yield return new StyleRecord { Background = fill };
			}
		}

		/// <summary>
		/// A fill with no pattern followed by a gray125 pattern fill.
		/// </summary>
		private static IEnumerable<Fill> getDefaultFills()
		{
			yield return new PatternFill { Type = PatternType.None };
			yield return new PatternFill { Type = PatternType.Gray125 };
		}
		#endregion

		/// <summary>
		/// Custom formats read from numFmts take precedence over a standard format with the same
		/// id.
		/// </summary>
		private Format getFormat(int i)
		{
			Format f = _numberFormats.ContainsKey(i) ? _numberFormats[i] : StandardFormats.GetFormat(i);
			return f;
		}

		/// <summary>
		/// If three overrides were read, index 2 comes from IndexedColors and index 5 from
		/// StandardPalette.
		/// </summary>
		public Color GetIndexedColor(int i)
		{
			if (IndexedColors.Count > i)
			{
				Color c = IndexedColors[i];
				return c;
			}
			return StandardPalette.GetColor(i);
		}

		/// <summary>
		/// Orders pairs by their integer value, which here is the assigned index.
		/// </summary>
		private static int compareKeys<T>(KeyValuePair<T, int> a, KeyValuePair<T, int> b)
		{
			return a.Value.CompareTo(b.Value);
		}

		/// <summary>
		/// The stylesheet part stream is opened once to read the colors. Then ccc is reset and used
		/// for the full read, and it is disposed afterwards.
		/// </summary>
		internal void ReadStyleSheet(RelatedReadContext ccc, PackagePart styleSheetPart)
		{
			using (var s = styleSheetPart.GetStream())
			{
				using (var reader = new XmlTextReader(s))
				{
					var context = new ReadContext(reader, styleSheetPart,
					                              "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
					_workbook.AddToReadContext(context);
					readColors(context);
				}
			}

			ccc.Reset();
			using (ccc) readXml(ccc);
		}

		/// <summary>
		/// Skips every section before colors with Eat and loads only theme and indexed colors. Like
		/// ReadXml, it also resets the number formats and style records.
		/// </summary>
		private void readColors(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				c.PassAttributes();

				_numberFormats.Clear();
				_styleRecords = new HashList<StyleRecord>(getDefaultStyleRecord());

				c.Eat("numFmts");
				c.Eat("fonts");
				c.Eat("fills");
				c.Eat("borders");
				c.Eat("cellStyleXfs");
				c.Eat("cellXfs");
				c.Eat("cellStyles");
				c.Eat("dxfs");
				c.Eat("tableStyles");

				if (c.ReaderLocalName == "colors")
				{
					using (ReadContext c1 = c.Read("colors"))
					{
						_themeColors = new List<Color>();
						if (c1.ReaderLocalName == "themeColors")
						{
							using (ReadContext cThemeColors = c1.Read("themeColors"))
							{
								while (cThemeColors.ReaderLocalName == "rgbColor")
								{
									_themeColors.Add(readColor(cThemeColors));
								}
							}
						}

						_indexedColors.Clear();
						if (c1.ReaderLocalName == "indexedColors")
						{
							using (ReadContext cIndexColors = c1.Read("indexedColors"))
							{
								while (cIndexColors.ReaderLocalName == "rgbColor")
								{
									IndexedColors.Add(readColor(cIndexColors));
								}
							}
						}
						c1.EatForNow("mruColors");
					}
				}

				c.Eat("extLst");
			}
		}

		/// <summary>
		/// Reads one rgbColor element and forces the alpha to 255, so the color is fully opaque
		/// whatever the file states.
		/// </summary>
		private static Color readColor(ReadContext cIndexColors)
		{
			using (ReadContext cIndexColor = cIndexColors.Read("rgbColor"))
			{
				var c = (Color) ColorConverter.ConvertFromString("#" + cIndexColor.GetString("rgb"));
				c.A = 255;
				return c;
			}
		}

		private void readXml(ReadContext context)
		{
			((IOfficeXmlSerializable) this).ReadXml(context);
		}

		/// <summary>
		/// Yields records in a fixed order: standard conditional formatting rules, table style
		/// elements, pivot table formats, then six records per table, three per table column, and
		/// finally color-filter records from custom sheet views. Their order decides their dxf
		/// positions.
		/// </summary>
		private IEnumerable<DifferentialStyleRecord> getDifferentialStyleRecords()
		{
			foreach (StandardConditionalFormattingRule rule in _workbook.StandardRules)
			{
				yield return rule.DifferentialStyleRecord;
			}

			foreach (TableStyle tableStyle in _tableStyles)
			{
				foreach (TableStyleElement t in tableStyle.Elements)
				{
					yield return t.StyleRecord;
				}
			}

			// Only worksheets whose view has a pivot table are included.
			var formats = from t in _workbook.Sheets.OfType<Worksheet>().Select(ws => ws.View.PivotTable)
			              where t != null
			              select t;
			foreach (PivotTableDefinition pivotTable in formats)
			{
				foreach (PivotTableFormat format in pivotTable.Formats)
				{
					yield return format.DifferentialStyleRecord;
				}
			}

			foreach (Table table in _workbook.Sheets.OfType<Worksheet>().SelectMany(ws => ws.Tables))
			{
				yield return table.DataDifferentialStyleRecord;
				yield return table.HeaderRowBorderDataDifferentialStyleRecord;
				yield return table.HeaderRowDifferentialStyleRecord;
				yield return table.TotalsRowDataDifferentialStyleRecord;
				yield return table.TableBorderDataDifferentialStyleRecord;
				yield return table.TotalsRowBorderDataDifferentialStyleRecord;
			}

			foreach (TableColumn column in from ws in _workbook.Sheets.OfType<Worksheet>().SelectMany(ws => ws.Tables)
			                               from tt in ws.Columns
			                               select tt)
			{
				yield return column.HeaderRowDifferentialStyleRecord;
				yield return column.DataDifferentialStyleRecord;
				yield return column.TotalsRowDiffertialStyleRecord;
			}

			// Goes over custom views of every sheet, not only worksheets; only filter columns
			// whose filter is a ColorFilter yield a record.
			foreach (CustomSheetView customSheetView in _workbook.Sheets.SelectMany(sh => sh.GetCustomSheetViews()))
			{
				AutoFilter autoFilder = customSheetView.AutoFilter;
				if (autoFilder != null)
				{
					foreach (FilterColumn column in autoFilder.FilterColumns)
					{
					    if (column.Filter is ColorFilter)
					    {
					        yield return ((ColorFilter) column.Filter).DifferentialStyleRecord;
					    }
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
