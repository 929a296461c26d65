/*
 * Scans an identifier that starts at the lexer position with one of the FirstChars characters and
 * continues while characters are letters, digits, dots or question marks. MatchSize reports the
 * length from the last Match call.
 */
using System.Xml.Serialization;

namespace Office.Spreadsheet.Parsing
{
  internal class IdentifierCreator : TokenCreator
  {
    int Len;

    public override char[] FirstChars()
    {
      return CharTypeManager.Alpha_();
    }

    public override Token Match(Lexer l)
    {
      Len = 1;
      char prev = '\0';
      for (; ; )
      {
        char c = l.CurrentCharAt(Len); 
        if (!CharTypeManager.IsAlphaNumOrDotOrQuestion(c)) 
        {
          // When the last accepted character is a colon, it is left out of both the identifier and
          // MatchSize.
          if (prev == ':') 
            Len--;
          return new Identifier(l.Substring(l.Position, Len));
        }
        prev = c;
        ++Len;
      }
    }

    public override int MatchSize()
    {
      return Len;
    }
  }
}
