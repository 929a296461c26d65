/*
 * Wraps a plain string as a Party that carries the General role.
 */
using Data.Models;

namespace Data.DataConverters {
    public static class V31To35FieldConverters {
        public static Party ConvertStringToParty(string inputValue) {
            return new Party(inputValue, PartyRole.General);
        }
    }
}
