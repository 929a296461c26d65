using System;

namespace Office.Core
{
    /// <summary>
    /// One part of a format clause; the clause passes the value to each item in turn and keeps
    /// what each returns.
    /// </summary>
    internal abstract class FormatItem
    {
        public abstract object Format(IFormattable obj);
    }
}
