/*
 * Base class for keyword tokens, plus the keyword false. Each subclass supplies its name and a
 * Create factory. Equality and hashing use only the runtime type, so any two False instances are
 * equal and hash alike.
 */
namespace Office.Spreadsheet.Parsing
{
    /// <summary>
    /// Base class used for keywords.
    /// </summary>
    internal abstract class Keyword : Token
    {
        public abstract Keyword Create();

        public abstract string Name();

        public override string ToString()
        {
            return Name();
        }

        public override bool Equals(object other)
        {
            // An object that is not a Keyword, including null, returns false here.
            return other is Keyword && Equals((Keyword)other);
        }

        public bool Equals(Keyword other)
        {
            return other.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }
    }

    /// <summary>
    /// "false"
    /// </summary>
    internal class False : Keyword
    {
        public override Keyword Create()
        {
            return new False();
        }

        public override string Name()
        {
            return "false";
        }

        public override TokenId Type
        {
            get { return TokenId.@false; }
        }
    }
}
