/*
 * Tests a model, returning an integer, and accepts models to add.
 */
namespace Logic.Plugins
{
    /// <summary>Interface garbage test.</summary>
    internal interface IGarbageTest
    {
        int TestModel(Data.Models.Model model);

        void AddModel(Data.Models.Model Model);
    }
}
