/*
 * ProfilePicture is a contact entry in the profile picture domain, optionally created with its
 * value.
 */
namespace Data.Models.ContactModels
{
    public class ProfilePicture : ContactEntry
    {
        public ProfilePicture() : base(ContactDomain.ProfilePicture) 
        {
        }

        public ProfilePicture(string value) : this()
        {
            Value.Value = value;
        }
    }
}
