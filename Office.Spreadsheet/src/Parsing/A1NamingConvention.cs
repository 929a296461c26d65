/*
 * Parses and prints A1-style references: letters for the column, 1-based digits for the row, and
 * an optional '$' before either part to lock it. TryParseColumn is the shared core: it turns
 * leading letters into a 0-based column index and reports how many characters it consumed, and the
 * string parsers split the text at that length to read the row. Rows are stored 0-based, and the
 * Get methods turn indexes back into text. Most failed reads return false or null, and the token
 * readers rewind the ExpressionParser before doing so.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Office.Core;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Parsing
{
    internal class A1NamingConvention : CellNamingConvention
    {
        const char LockCharacter = '$';

        #region 範囲参照名
        /// <summary>
        /// Takes a bare reference such as "B3": the letters give column 1 and length 1, the rest
        /// "3" gives row 3, stored as 0-based 2, so the result is CellAddress(2, 1). A row of 0 or
        /// below fails. rowIndex first holds the consumed length and is then overwritten by the
        /// parsed row.
        /// </summary>
        public override bool TryParse(string s, out CellAddress result)
        {
            result = default(CellAddress);
            int i;
            int rowIndex;

            if (this.TryParseColumn(s, out i, out rowIndex) && int.TryParse(s.Substring(rowIndex), out rowIndex))
            {
                rowIndex--;
                if (rowIndex < 0)
                    return false;
                result = new CellAddress(rowIndex, i);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads column letters from the start of s as a base-26 number with A as the first digit:
        /// 'A' gives 0, 'Z' 25, 'AA' 26*1+0 = 26 and 'AB' 26*1+1 = 27. length ends as the count of
        /// characters consumed, a leading '$' included. The result is true when at least one letter
        /// was read and the index does not exceed Column.MaxIndex; more than three leading letters
        /// fail at once.
        /// </summary>
        public override bool TryParseColumn(string s, out int columnIndex, out int length)
        {
            int count = 0;
            foreach (char ch in s)
            {
                if (!char.IsLetter(ch))
                    break;
                count++;
            }
            if (count > 3)
            {
                length = 0;
                columnIndex = 0;
                return false;
            }
            s = s.ToUpperInvariant();

            if (string.IsNullOrEmpty(s))
            {
                columnIndex = 0;
                length = 0;
                return false;
            }

            char current = s[0];
            length = 0;
            // A leading '$' is skipped and counted in length; a bare "$" fails.
            if (current == LockCharacter)
            {
                length++;
                if (length >= s.Length)
                {
                    columnIndex = -1;
                    return false;
                }
            }
            columnIndex = -1;
            bool readLetter = false;
            while (length < s.Length)
            {
                current = s[length];
                if (char.IsLower(current))
                {
                    int columnNumber = columnIndex + 1;
                    // Each letter sets the index to (previous index + 1) * 26 plus the letter's
                    // offset; starting from -1 makes the first letter land on its own offset.
                    columnIndex = (26 * columnNumber) + (current - 'a');
                }
                if (char.IsUpper(current))
                {
                    int columnNumber = columnIndex + 1;
                    columnIndex = (26 * columnNumber) + (current - 'A');
                }
                else
                {
                    // A non-letter stops the scan: it succeeds if at least one letter came before
                    // it, as in "C3", and fails if the text starts with it, as in "3".
                    if (readLetter)
                        return columnIndex <= Column.MaxIndex;
                    return false;
                }
                readLetter = true;
                length++;
            }
            return columnIndex <= Column.MaxIndex;
        }

        /// <summary>
        /// ColumnName and RowName take 0-based indexes; RowName(0) gives "1".
        /// </summary>
        public string ColumnName(int columnIndex)
        {
            return ColumnConverter.IndexToName(columnIndex);
        }

        public string RowName(int rowIndex)
        {
            return (rowIndex + 1).ToString();
        }
        public override bool RowBeforeColumn
        {
            get { return false; }
        }

        /// <summary>
        /// Reads one reference and then another for every colon that follows, so "A1:B2" yields two
        /// tokens. Returns null when the first reference does not parse.
        /// </summary>
        internal override List<ReferenceToken> ParseRangeReference(ExpressionParser parser)
        {
            ReferenceToken rt = this.GetReferenceToken(parser);
            if (rt == null)
                return null;
            List<ReferenceToken> list = new List<ReferenceToken>(new ReferenceToken[] { rt });

            // t marks the position just before each colon. If the reference after a colon fails,
            // the parser is set back to t so the colon stays unread for the caller.
            Token t = parser.CurrentToken;
            while (parser.Has(TokenId.Colon))
            {
                rt = this.GetReferenceToken(parser);
                if (rt == null)
                {
                    parser.CurrentToken = t;
                    break;
                }
                t = parser.CurrentToken;
                list.Add(rt);
            }
            return list;
        }

        /// <summary>
        /// "C3" , "C", "3" とか
        /// </summary>
        private ReferenceToken GetReferenceToken(ExpressionParser parser)
        {
            // start is where every failure path rewinds to, so a null result leaves the parser
            // where it began.
            Token start = parser.CurrentToken;

            // A '$' before the first token lands in rowLock. In the CellReferenceToken calls below
            // it is the fourth argument, the slot ParseCellReference fills with its column lock;
            // the column and row range tokens take it second.
            bool rowLock = parser.Has(TokenId.Dollar);
            switch (parser.NextTokenType())
            {
                // "C3" , "C", "3$"とか
                case TokenId.Identifier:
                    {
                        int index;
                        int length;
                        string id = parser.Identifier().Value;
                        // An identifier that is not a run of column letters, such as "ABCD1" with
                        // its four letters, is not a reference.
                        if (!this.TryParseColumn(id, out index, out length))
                        {
                            parser.CurrentToken = start;
                            return null;
                        }
                        // Letters and digits in one identifier, as in "C3": length 1 splits off
                        // "3", giving row index 2 and column index 2, and the second argument is
                        // false.
                        if (length < id.Length)
                        {
                            string number = id.Substring(length);
                            int rowIndex;
                            if (!int.TryParse(number, out rowIndex))
                            {
                                parser.CurrentToken = start;
                                return null;
                            }
                            rowIndex--;
                            if (rowIndex < 0)
                            {
                                parser.CurrentToken = start;
                                return null;
                            }
                            return new CellReferenceToken(rowIndex, false, index, rowLock);
                        }
                        // Letters only so far: a '$' may follow, and then a numeric token gives
                        // the row, as in C, $ and 3 as separate tokens.
                        bool colLock = parser.Has(TokenId.Dollar);
                        if (parser.NextIs(TokenId.Numeric))
                        {
                            int rowIndex = parser.ReadInteger() - 1;
                            if (rowIndex < 0)
                            {
                                parser.CurrentToken = start;
                                return null;
                            }
                            return new CellReferenceToken(rowIndex, colLock, index, rowLock);
                        }
                        // 列のレンジ参照になる
                        if (!parser.Has(TokenId.Colon))
                        {
                            parser.CurrentToken = start;
                            return null;
                        }
                        // For a column range such as "C:E" the end letters are read here, giving
                        // start 2 and end 4; an end that is not a column makes ParseColumn throw
                        // ArgumentException instead of rewinding.
                        colLock = parser.Has(TokenId.Dollar);
                        id = parser.Identifier().Value;
                        int endIndex = this.ParseColumn(id);
                        return new ColumnReferenceToken(index, rowLock, endIndex, colLock);
                    }

                // "1:3"とか
                case TokenId.Numeric:
                    {
                        // Row range such as "1:3": the numbers become 0-based 0 and 2, and the
                        // cast to int drops any fraction. A number with no colon after it is not a
                        // row reference, and a row of 0 on either side rewinds.
                        double d = (double)parser.Numeric().Value;
                        int index1 = ((int)d) - 1;

                        if (!parser.Has(TokenId.Colon))
                        {
                            parser.CurrentToken = start;
                            return null;
                        }
                        bool lock2 = parser.Has(TokenId.Dollar);
                        d = (double)parser.Numeric().Value;
                        int index2 = ((int)d) - 1;
                        if (index1 < 0 || index2 < 0)
                        {
                            parser.CurrentToken = start;
                            return null;
                        }
                        return new RowReferenceToken(index1, rowLock, index2, lock2);
                    }
            }
            parser.CurrentToken = start;
            return null;
        }
        #endregion

        #region "A3" を解析する
        /// <summary>
        /// Takes text such as "$C$3", giving row 2 with row lock and column 2 with column lock. A
        /// sheet-qualified reference throws NotSupportedException; an error value, empty text, a
        /// lone '$', letters without a row or a row below 1 return null.
        /// </summary>
        internal override CellReferenceToken ParseCellReference(string text)
        {
            CompositeFormula cf = new CompositeFormula(text);
            if (cf.HasWorksheet)
            {
                throw new NotSupportedException();
            }
            if (cf.IsError)
            {
                return null;
            }
            text = text.Trim();
            if (text.Length == 0)
                    return null;

            bool columnLocked;
            if (text[0] == LockCharacter)
            {
                columnLocked = true;
                if (text.Length == 1)
                    return null;
                text = text.Substring(1);
            }
            else
            {
                columnLocked = false;
            }


            int pos;
            int columnIndex;
            if (!this.TryParseColumn(text, out columnIndex, out pos))
                return null;
            // pos equal to the text length means column letters only, as in "C", which is not a
            // cell.
            if (pos == text.Length)
                return null;

            text = text.Substring(pos);
            bool rowLocked;
            if (text[0] == LockCharacter)
            {
                rowLocked = true;
                if (text.Length == 1)
                    return null;
                text = text.Substring(1);
            }
            else
            {
                rowLocked = false;
            }

            int rowIndex;
            if (!int.TryParse(text, out rowIndex))
                return null;

            if (rowIndex <= 0)
                return null;
            return new CellReferenceToken(rowIndex - 1, rowLocked, columnIndex, columnLocked);
        }
        #endregion

        /// <summary>
        /// Inverse of ParseCellReference: a token with row 2 locked and column 2 unlocked gives
        /// "C$3", with the column written through ColumnConverter and the row shifted to 1-based.
        /// </summary>
        public override string GetText(CellReferenceToken token)
        {
            StringBuilder b = new StringBuilder();
            if (token.LockColumn)
                b.Append("$");
            b.Append(this.ColumnName(token.Column));
            if (token.LockRow)
                b.Append("$");
            b.Append(this.RowName(token.Row));
            return b.ToString();
        }


        public override string GetColumnName(int index, bool locked)
        {
            string s = "";
            if (locked)
                s = "$";
            s += ColumnConverter.IndexToName(index);
            return s;
        }

        public override string GetRowName(int index, bool locked)
        {
            string s = "";
            if (locked)
                s = "$";
            s += (index + 1).ToString();
            return s;
        }

        /// <summary>
        /// Parses a column, a row or both, each with an optional '$': "C" sets only column, "3"
        /// only row, "C3" both. column stays set when the row part after it fails, as in "C3x",
        /// even though the method returns false.
        /// </summary>
        private bool tryParseRowCol(string s, Worksheet ws, out AnchoredRowReference row, out AnchoredColumnReference column)
        {
            s = s.Trim();
            row = null;
            column = null;

            if (s.Length == 0)
                return false;

            bool lockCol;
            if (s[0] == LockCharacter)
            {
                lockCol = true;
                s = s.Substring(1);
                if (s.Length == 0)
                    return false;
            }
            else
            {
                lockCol = false;
            }

            int pos;
            int colIndex;
            if (this.TryParseColumn(s, out colIndex, out pos))
            {
                column = new AnchoredColumnReference(ws.Columns[colIndex], lockCol);
                if (pos == s.Length)
                    return true;
                s = s.Substring(pos);
                bool lockRow;
                if (s[0] == LockCharacter)
                {
                    lockRow = true;
                    s = s.Substring(1);
                    if (s.Length == 0)
                        return false;
                }
                else
                {
                    lockRow = false;
                }

                int rowIndex;
                if (int.TryParse(s, out rowIndex))
                {
                    rowIndex--;
                    if (rowIndex < 0)
                        return false;
                    row = new AnchoredRowReference(ws.Rows[rowIndex], lockRow);
                    return true;
                }
                return false;
            }
            else
            {
                // No column letters: the text is read as a row number, and a leading '$' already
                // read into lockCol becomes the row's lock.
                int rowIndex;
                if (int.TryParse(s, out rowIndex))
                {
                    rowIndex -= 1;
                    if (rowIndex < 0)
                        return false;
                    row = new AnchoredRowReference(ws.Rows[rowIndex], lockCol);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Works like ParseCellReference but builds a DynamicCellReference bound to the rows and
        /// columns of ws, indexing ws.Rows with the 1-based row minus one. A sheet-qualified text
        /// is resolved by name through ws.Workbook and parsed again on that sheet; an unknown sheet
        /// gives false.
        /// </summary>
        internal bool TryParseWorksheetCellReference(string s, ExpressionParser parser, Worksheet ws, out CellReference rr)
        {
            CompositeFormula cf = new CompositeFormula(s);
            if (cf.HasWorksheet)
            {
                Worksheet ws2 = ws.Workbook.GetWorksheet(cf.WorksheetName);
                rr = null;
                if (ws2 == null)
                    return false;
                return this.TryParseWorksheetCellReference(cf.Formula, parser, ws2, out rr);
            }
            if (cf.IsError)
            {
                rr = null;
                return false;
            }
            s = s.Trim();
            rr = null;
            if (s.Length == 0)
            {
                return false;
            }
            bool columnLocked;
            if (s[0] == LockCharacter)
            {
                columnLocked = true;
                if (s.Length == 1)
                    return false;
                s = s.Substring(1);
            }
            else
            {
                columnLocked = false;
            }


            int i2;
            int columnIndex;
            if (!this.TryParseColumn(s, out columnIndex, out i2))
                return false;
            if (i2 == s.Length)
                return false;

            s = s.Substring(i2);
            bool rowLocked;
            if (s[0] == LockCharacter)
            {
                rowLocked = true;
                if (s.Length == 1)
                    return false;
                s = s.Substring(1);
            }
            else
            {
                rowLocked = false;
            }

            int rowIndex;
            if (!int.TryParse(s, out rowIndex))
                return false;
            if (rowIndex <= 0)
                return false;
            rr = new DynamicCellReference(new AnchoredRowReference(ws.Rows[rowIndex - 1], rowLocked), new AnchoredColumnReference(ws.Columns[columnIndex], columnLocked));
            return true;

        }

        /// <summary>
        /// エラーは起きない
        /// </summary>
        internal bool TryParseCellReference(string s, ExpressionParser parser, Workbook wb, out CellReference rr)
        {
            // Looks up the sheet named by the composite formula in wb whether or not the text
            // carried a sheet name, and fails when the lookup returns null; the remaining formula
            // then goes to TryParseWorksheetCellReference.
            CompositeFormula cf = new CompositeFormula(s);
            if (cf.IsError)
            {
                rr = null;
                return false;
            }
            else
            {
                rr = null;
                Worksheet ws = wb.GetWorksheet(cf.WorksheetName);
                if (ws == null)
                    return false;
                return this.TryParseWorksheetCellReference(cf.Formula, parser, ws, out rr);
            }
        }
    }
}
