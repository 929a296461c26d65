/*
 * Declares the numbered content types used as keys by GlobalInfo and FileExts; Undefined is -1, no
 * member has 0 or 1, and AllContent and All come after the individual types.
 */
namespace FileFormats.DALRARIO
{
    public class GlobalTypes
    {
        #region Nested type: eType

        public enum eType
        {
            Undefined = -1,
            Contacts = 2,
            SMS = 3,
            CallsLog = 4,
            Calendar = 5,
            Notes = 6,
            Audio = 7,
            Videos = 8,
            Ringtones = 9,
            Images = 10,
            BackupReport = 11,
            MMS = 12,
            Email = 13,
            AllContent = 14,
            All = 15,
        }
        #endregion
    }
}
