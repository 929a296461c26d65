/*
 * BiDirectional is 3, the bitwise OR of Incoming 1 and Outgoing 2.
 */
namespace Data.Models
{
    public enum TimeLineDirections
    {
        Unknown = 0, 
        Incoming = 1, 
        Outgoing = 2,
        BiDirectional = 3
    }
}
