/*
 * Chooses between selecting a field and selecting a model; Field is 0.
 */
namespace Data.Models
{
    public enum SelectTypes
    {
        Field,
        Model
    }
}
