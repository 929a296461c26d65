using Utils.Collections;

namespace Logic.Chains
{
    /// <summary>
    /// The parameters a plugin or chain takes. Input keeps the order in which they are declared.
    /// </summary>
    public class Contract
    {
        public Contract()
        {
            Input = new ObservableList<IParamDef>();
        }

        public ObservableList<IParamDef> Input
        {
            get; private set;
        }
    }
}
