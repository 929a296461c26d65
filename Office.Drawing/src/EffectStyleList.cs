/*
 * Declares an empty internal class with no fields or members.
 */
namespace Office.Drawing
{
    class EffectStyleList
    {
    }
}
