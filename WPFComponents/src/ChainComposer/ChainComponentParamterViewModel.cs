/*
 * Editable copy of a ParameterDefinition. The constructor copies Value, Name, Description and Type
 * from the model, and edits stay here until UpdateModelValue writes all four back to the same
 * model instance.
 */
using System.ComponentModel;
using Zalvetor.Physical.Chains.Domain;

namespace WPFComponents.ChainComposer
{
    public class ChainComponentParamterViewModel  
    {
        readonly ParameterDefinition _parameterDefinition;

        public string Value { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ParameterTypeEnum Type { get; set; }

        public ChainComponentParamterViewModel(ParameterDefinition parameterDefinition)
        {
            _parameterDefinition = parameterDefinition;


            Value = _parameterDefinition.Value;
            Name = _parameterDefinition.Name;
            Description = _parameterDefinition.Description;
            Type = _parameterDefinition.Type;
        }


        /// <summary>
        /// Overwrites all four model fields with the current view model values, including fields
        /// that have not changed.
        /// </summary>
        internal void UpdateModelValue()
        {
            _parameterDefinition.Value = Value;
            _parameterDefinition.Name = Name;
            _parameterDefinition.Description = Description;
            _parameterDefinition.Type = Type;
        }
    }
}
