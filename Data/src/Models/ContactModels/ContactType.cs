/*
 * Contact relationship by follow direction, with Unknown as zero.
 */
namespace Data.Models.ContactModels
{
    public enum ContactType
    {
        Unknown,
        Follower,
        Following,
        FollowingAndFollower,
    }
}
