/*
 * Reads delimited text into a new spreadsheet document: getLines splits the stream into rows of
 * field strings, and Open writes field j of row i into cell [i, j] of the first sheet. A subclass
 * chooses the separator, and TsvFormat uses the tab. A field may be wrapped in double quotes,
 * inside which separators and line breaks are kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Office.Spreadsheet.Formats
{
    public abstract class TextFormat : SpreadsheetFormat
    {
        protected abstract char Separator { get; }

        public override SpreadsheetDocument Open(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                SpreadsheetDocument document = SpreadsheetDocument.Create();
                Worksheet worksheet = (Worksheet)document.Workbook.Sheets[0];
                int i = 0;
                foreach (IList<string> line in getLines(reader))
                {
                    int j = 0;
                    foreach (string s in line)
                    {
                        worksheet[i, j].SetValueAndFormat(s, false);
                        ++j;
                    }
                    ++i;
                }
                return document;

            }
        }
        private IEnumerable<IList<string>> getLines(TextReader reader)
        {
            bool inQuotedString = false;
            IList<string> line = new List<string>();
            StringBuilder sb = new StringBuilder();
            while (reader.Peek() != -1)
            {
                char readChar = (char)reader.Read();
                // A line ends at LF or at CR followed by LF; a lone CR is kept as an ordinary
                // character.
                if (readChar == '\n' || (readChar == '\r' && reader.Peek() == '\n'))
                {
                    if (readChar == '\r')
                    {
                        // consume
                        reader.Read();
                    }
                    // Inside quotes the break belongs to the field, with CRLF kept as both
                    // characters.
                    if (inQuotedString)
                    {
                        if (readChar == '\r')
                        {
                            sb.Append('\r');
                        }
                        sb.Append('\n');
                    }
                    else
                    {
                        // Every field loses trailing whitespace, so a quoted field that ends in
                        // spaces loses them too.
                        line.Add(sb.ToString().TrimEnd());
                        sb = new StringBuilder();
                        yield return line;
                        line = new List<string>();
                        inQuotedString = false;
                    }
                }
                else if (sb.Length == 0 && !inQuotedString)
                {
                    // At the start of an unquoted field whitespace is skipped, but a whitespace
                    // separator such as the tab still ends the field, so the line a, tab, tab, b
                    // gives the fields a, empty and b.
                    if (!char.IsWhiteSpace(readChar) || readChar == Separator)
                    {
                        if (readChar == '"')
                        {
                            inQuotedString = true;
                        }
                        else if (readChar == Separator)
                        {
                            line.Add(sb.ToString().TrimEnd());
                            sb = new StringBuilder();

                        }
                        else
                        {
                            sb.Append(readChar);
                        }
                    }
                }
                else if (readChar == Separator)
                {
                    if (inQuotedString)
                    {
                        sb.Append(Separator);
                    }
                    else
                    {
                        line.Add(sb.ToString().TrimEnd());
                        sb = new StringBuilder();
                    }

                }
                else if (readChar == '"')
                {
                    if (inQuotedString)
                    {
                        // Inside quotes two quotes in a row give one quote, while a single quote
                        // ends the quoting and any later characters join the same field until a
                        // separator.
                        if (reader.Peek() == '"')
                        {
                            reader.Read();
                            sb.Append('"');
                        }
                        else
                        {
                            inQuotedString = false;
                        }
                    }
                    else
                    {
                        sb.Append(readChar);
                    }
                }
                else
                {
                    sb.Append(readChar);
                }
            }
            // The last field and row are yielded after the stream ends, so an empty stream gives
            // one row with one empty field, and text ending in a newline gets a trailing row of
            // one empty field.
            line.Add(sb.ToString().TrimEnd());
            yield return line;
        }
    }

    public sealed class TsvFormat : TextFormat
    {
        protected override char Separator
        {
            get { return '\t'; }
        }
    }
}
