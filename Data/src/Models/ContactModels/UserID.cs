/*
 * Contact entry in the UserID domain; the string constructor sets up the base first and then
 * stores the value.
 */
using Data.Fields;
using Utils;

namespace Data.Models.ContactModels
{
    public class UserID : ContactEntry
    {
        public UserID()
            : base(ContactDomain.UserID)
        {
        }

        public UserID(string value)
            : this()
        {
            this.Value.Value = value;
        }
    }
}
