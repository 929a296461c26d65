namespace Office.Spreadsheet.Parsing {
    // Excel treats formulas as being rooted, defaulting to the current sheet.
    internal struct CompositeFormula {
        /// <summary>
        /// Used to parse a rooted expression
        /// </summary>
        /// <param name="s">"A1+B2" "Sheet1!A1+B2" "#REF!"</param>
        public CompositeFormula(string s) {
            // The split is at the first '!'. It needs a non-empty prefix and something after the
            // '!', so "#REF!" stays whole with no sheet. Example: "'A ''b'''!C1" gives sheet A 'b'
            // and formula C1.
            var i = s.IndexOf('!');
            if (i > 0 && i < s.Length - 1) {
                var sheetName = s.Substring(0, i);
                // Requiring a length over 1 keeps a lone quote from being stripped into a negative
                // length. Doubled quotes inside are unescaped to single quotes.
                if (sheetName.Length > 1 && sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'') {
                    sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
                }
                _worksheetName = sheetName;
                Formula = s.Substring(i + 1);
            } else {
                _worksheetName = null;
                Formula = s;
            }
        }

        string _worksheetName;

        /// <summary>
        /// The worksheet name.
        /// </summary>
        public string WorksheetName {
            get { return _worksheetName; }
            set { _worksheetName = value; }
        }

        /// <summary>
        /// The formula string (ex: "A1+B2")
        /// </summary>
        public string Formula;

        /// <summary>
        /// Is the formula an error (like #REF!)
        /// </summary>
        public bool IsError { get {
            // Only "#REF!" counts as an error here.
            switch (Formula) {
                case "#REF!":
                    return true;
            }
            return false;
        } }

        internal bool HasWorksheet { get { return WorksheetName != null; } }
    }

}
