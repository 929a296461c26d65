/*
 * Contact entry in the Email domain; every constructor chains to the parameterless one, so the
 * base is set up before the address and category are stored.
 */
using Data.Fields;
using Data.Memory;
using System.Net.Mail;

namespace Data.Models.ContactModels
{
    public class EmailAddress : ContactEntry
    {
        public EmailAddress(string address, MemoryRange addressSource) : this()
        {
            // Init stores the address together with the memory range it was read from.
            this.Value.Init(address, addressSource);
        }

        public EmailAddress(string address, string category) : this(address)
        {
            this.Category.Value = category;
        }

        public EmailAddress(string address) : this()
        {
            this.Value.Value = address;
        }

        public EmailAddress() : base(ContactDomain.Email)
        {
        }
    }
}
