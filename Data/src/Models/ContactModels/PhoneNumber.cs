/*
 * PhoneNumber is a contact entry in the phone domain. Its constructors all chain into the
 * three-argument one, which initialises Value with the number and its optional memory source and
 * sets Category.
 */
using Data.Memory;

namespace Data.Models.ContactModels
{
    public class PhoneNumber : ContactEntry
    {
        public PhoneNumber(string number, MemoryRange numberSource, string category)
            : base(ContactDomain.Phone)
        {
            Value.Init(number, numberSource);
            Category.Value = category;
        }

        public PhoneNumber(string number, string category)
            : this(number, null, category)
        {
        }

        public PhoneNumber(string number, MemoryRange numberSource)
            : this(number, numberSource, null)
        {
        }

        public PhoneNumber(string number)
            : this(number, null, null)
        {
            // Value is assigned the number again after the chained Init call, which ran with a
            // null source.
            Value.Value = number;
        }

        public PhoneNumber()
            : this(null)
        {
        }
    }
}
