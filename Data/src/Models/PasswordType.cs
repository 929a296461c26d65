/*
 * Password kinds; Default is 0, so an unset value reads as Default.
 */
namespace Data.Models
{
    public enum PasswordType
    {
        Default,
        Key,
        Secret,
        Token
    }
}
