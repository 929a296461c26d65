/*
 * Parses an embedded XML resource of preset table styles into a dictionary keyed by style name.
 * Parsing happens once, on the first read of BuiltInStyles. After that, styles are looked up by
 * name through GetStyle or the fixed-name properties.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using Office.Core.Serialization;

namespace Office.Spreadsheet {
	/// <summary>
	/// Contains an extensive collection of table styles. This class cannot be
	/// inherited.
	/// </summary>
	public static class TableStyles {
		/// <summary>
		/// Null until the first access; BuiltInStyles tests it to decide whether to build.
		/// </summary>
		private static Dictionary<string, TableStyle> _builtInStyles = null;

		/// <summary>
		/// Create all of the built-in table styles.
		/// </summary>
		private static void BuildTableStyles() {		
			// Assigned before parsing so that the BuiltInStyles.Add calls below see a non-null
			// field and do not re-enter this method. If parsing throws, the field stays non-null
			// and later reads see only the styles added so far; the build is not retried.
			_builtInStyles = new Dictionary<string, TableStyle>();
			string dxf = TableStyleResources.presetTableStyles;

			// The readers are disposed by the using blocks even if parsing throws.
			using (StringReader stringReader = new StringReader(dxf)) {
				using (XmlReader xmlReader = new XmlTextReader(stringReader)) {
					ReadContext context = new ReadContext(xmlReader, null);

					using (ReadContext child1 = context.Read("presetTableStyles")) {
						// Each pass consumes one child element of presetTableStyles, whatever its
						// name, and the loop ends when no current element name remains.
						while (child1.ReaderLocalName != null) {
							using (ReadContext next = child1.Read(child1.ReaderLocalName)) {
								// The dxfs list is optional.
								List<DifferentialStyleRecord> records = next.ReadOptionalListElement<DifferentialStyleRecord>(
									"dxfs",
									"dxf");
								// The resolver is attached to this element's context before any
								// tableStyle beneath it is read.
								next.AddData(new DifferentialStyleRecordResolver(records, 1));
								List<TableStyle> styles = new List<TableStyle>();

								// An element without a tableStyles child adds no styles.
								if (next.ReaderLocalName ==
								    "tableStyles") {
									using (ReadContext child2 = next.Read("tableStyles")) {
										while (child2.ReaderLocalName ==
										       "tableStyle") {
											// Each style is built through new TableStyle(true),
											// and reading continues while the current element is
											// tableStyle.
											styles.Add(child2.ReadElement<TableStyle>(delegate {
												return new TableStyle(true);
											}));
										}
									}									
								}

								foreach(TableStyle style in styles) {
									// Dictionary.Add throws ArgumentException if two presets share
									// a name.
									BuiltInStyles.Add(style.Name, style);
								}
							}
						}
					}
				}
			}
		}

		internal static TableStyle GetStyle(string name) {
			// A name not in the dictionary throws KeyNotFoundException.
			return BuiltInStyles[name];
		}
		
		internal static Dictionary<string, TableStyle> BuiltInStyles {
			get {
				if (_builtInStyles == null) {
					BuildTableStyles();
				}
				return _builtInStyles;
			}
		}

		/// <summary>
		/// Each of these properties indexes BuiltInStyles with a fixed name; the first one read
		/// triggers the build, and a name missing from the resource throws KeyNotFoundException.
		/// </summary>
		public static TableStyle Medium28 {
			get {return BuiltInStyles["TableStyleMedium28"];}
		}

		public static TableStyle Medium27 {
			get {return BuiltInStyles["TableStyleMedium27"];}
		}

		public static TableStyle Medium26 {
			get {return BuiltInStyles["TableStyleMedium26"];}
		}

		public static TableStyle Medium25 {
			get {return BuiltInStyles["TableStyleMedium25"];}
		}

		public static TableStyle Medium24 {
			get {return BuiltInStyles["TableStyleMedium24"];}
		}

		public static TableStyle Medium23 {
			get {return BuiltInStyles["TableStyleMedium23"];}
		}

		public static TableStyle Medium22 {
			get {return BuiltInStyles["TableStyleMedium22"];}
		}

		public static TableStyle Medium21 {
			get {return BuiltInStyles["TableStyleMedium21"];}
		}

		public static TableStyle Medium20 {
			get {return BuiltInStyles["TableStyleMedium20"];}
		}

		public static TableStyle Medium19 {
			get {return BuiltInStyles["TableStyleMedium19"];}
		}

		public static TableStyle Medium18 {
			get {return BuiltInStyles["TableStyleMedium18"];}
		}

		public static TableStyle Medium17 {
			get {return BuiltInStyles["TableStyleMedium17"];}
		}

		public static TableStyle Medium16 {
			get {return BuiltInStyles["TableStyleMedium16"];}
		}

		public static TableStyle Medium15 {
			get {return BuiltInStyles["TableStyleMedium15"];}
		}

		public static TableStyle Medium14 {
			get {return BuiltInStyles["TableStyleMedium14"];}
		}

		public static TableStyle Medium13 {
			get {return BuiltInStyles["TableStyleMedium13"];}
		}

		public static TableStyle Medium12 {
			get {return BuiltInStyles["TableStyleMedium12"];}
		}

		public static TableStyle Medium11 {
			get {return BuiltInStyles["TableStyleMedium11"];}
		}

		public static TableStyle Medium10 {
			get {return BuiltInStyles["TableStyleMedium10"];}
		}

		public static TableStyle Medium9 {
			get {return BuiltInStyles["TableStyleMedium9"];}
		}

		public static TableStyle Medium8 {
			get {return BuiltInStyles["TableStyleMedium8"];}
		}

		public static TableStyle Medium7 {
			get {return BuiltInStyles["TableStyleMedium7"];}
		}

		public static TableStyle Medium6 {
			get {return BuiltInStyles["TableStyleMedium6"];}
		}

		public static TableStyle Medium5 {
			get {return BuiltInStyles["TableStyleMedium5"];}
		}

		public static TableStyle Medium4 {
			get {return BuiltInStyles["TableStyleMedium4"];}
		}

		public static TableStyle Medium3 {
			get {return BuiltInStyles["TableStyleMedium3"];}
		}

		public static TableStyle Medium2 {
			get {return BuiltInStyles["TableStyleMedium2"];}
		}

		public static TableStyle Medium1 {
			get {return BuiltInStyles["TableStyleMedium1"];}
		}

		/// <summary>
		/// The Light properties follow the same pattern with TableStyleLight names.
		/// </summary>
		public static TableStyle Light21 {
			get {return BuiltInStyles["TableStyleLight21"];}
		}

		public static TableStyle Light20 {
			get {return BuiltInStyles["TableStyleLight20"];}
		}

		public static TableStyle Light19 {
			get {return BuiltInStyles["TableStyleLight19"];}
		}

		public static TableStyle Light18 {
			get {return BuiltInStyles["TableStyleLight18"];}
		}

		public static TableStyle Light17 {
			get {return BuiltInStyles["TableStyleLight17"];}
		}

		public static TableStyle Light16 {
			get {return BuiltInStyles["TableStyleLight16"];}
		}

		public static TableStyle Light15 {
			get {return BuiltInStyles["TableStyleLight15"];}
		}

		public static TableStyle Light14 {
			get {return BuiltInStyles["TableStyleLight14"];}
		}

		public static TableStyle Light13 {
			get {return BuiltInStyles["TableStyleLight13"];}
		}

		public static TableStyle Light12 {
			get {return BuiltInStyles["TableStyleLight12"];}
		}

		public static TableStyle Light11 {
			get {return BuiltInStyles["TableStyleLight11"];}
		}

		public static TableStyle Light10 {
			get {return BuiltInStyles["TableStyleLight10"];}
		}

		public static TableStyle Light9 {
			get {return BuiltInStyles["TableStyleLight9"];}
		}

		public static TableStyle Light8 {
			get {return BuiltInStyles["TableStyleLight8"];}
		}

		public static TableStyle Light7 {
			get {return BuiltInStyles["TableStyleLight7"];}
		}

		public static TableStyle Light6 {
			get {return BuiltInStyles["TableStyleLight6"];}
		}

		public static TableStyle Light5 {
			get {return BuiltInStyles["TableStyleLight5"];}
		}

		public static TableStyle Light4 {
			get {return BuiltInStyles["TableStyleLight4"];}
		}

		public static TableStyle Light3 {
			get {return BuiltInStyles["TableStyleLight3"];}
		}

		public static TableStyle Light2 {
			get {return BuiltInStyles["TableStyleLight2"];}
		}

		public static TableStyle Light1 {
			get {return BuiltInStyles["TableStyleLight1"];}
		}

		/// <summary>
		/// The Dark properties follow the same pattern with TableStyleDark names.
		/// </summary>
		public static TableStyle Dark11 {
			get {return BuiltInStyles["TableStyleDark11"];}
		}

		public static TableStyle Dark10 {
			get {return BuiltInStyles["TableStyleDark10"];}
		}

		public static TableStyle Dark9 {
			get {return BuiltInStyles["TableStyleDark9"];}
		}

		public static TableStyle Dark8 {
			get {return BuiltInStyles["TableStyleDark8"];}
		}

		public static TableStyle Dark7 {
			get {return BuiltInStyles["TableStyleDark7"];}
		}

		public static TableStyle Dark6 {
			get {return BuiltInStyles["TableStyleDark6"];}
		}

		public static TableStyle Dark5 {
			get {return BuiltInStyles["TableStyleDark5"];}
		}

		public static TableStyle Dark4 {
			get {return BuiltInStyles["TableStyleDark4"];}
		}

		public static TableStyle Dark3 {
			get {return BuiltInStyles["TableStyleDark3"];}
		}

		public static TableStyle Dark2 {
			get {return BuiltInStyles["TableStyleDark2"];}
		}

		public static TableStyle Dark1 {
			get {return BuiltInStyles["TableStyleDark1"];}
		}
	}
}
