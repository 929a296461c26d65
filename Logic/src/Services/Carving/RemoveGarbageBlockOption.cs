/*
 * Three levels valued 1 to 3, so the default value 0 names none.
 */
namespace Logic.Services.Carving
{
    public enum RemoveGarbageBlockOption
        {
            Level1 = 1,
            Level2 = 2,
            Level3 = 3,
        };
}
