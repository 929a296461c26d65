/*
 * Note record built on CalendarBase whose Subject returns the inherited Description whenever that
 * is non-empty, and only otherwise the separately stored subject; setting Subject changes just
 * that fallback.
 */
namespace Parser.Note
{
    #region Using Directives

    using System.ComponentModel;
    using System.Linq.Expressions;
    using Data.Files;
    using Parser.Calendar;
    using Utilities.Extensions;
    #endregion

    #region Data Model
    #region Data Info0

    public class NoteDataInfo : CalendarBase
    {
        private string _Subject = default(string);

        public string Subject
        {
            get {
                return !string.IsNullOrEmpty(Description) ? Description : _Subject;
            }

            set {
                _Subject = value;
            }
        }
    }
    #endregion
    #endregion
}
