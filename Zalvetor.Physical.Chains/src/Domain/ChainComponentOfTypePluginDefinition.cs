using System.Collections.Generic;
using System.Linq;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A chaincomponent that has a plugin inside of it.
    /// </summary>
    public class ChainComponentOfTypePluginDefinition : ChainComponentDefinition
    {
        /// <summary>
        /// Gets or sets the plygin inside of the chain component.
        /// </summary>
        public virtual PluginDefinition PluginDefinition { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the chain.
        /// </summary>
        public virtual IList<ParameterForChainComponentOfTypePlugin> Parameters { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChainComponentOfTypePluginDefinition"/> class.
        /// </summary>
        public ChainComponentOfTypePluginDefinition()
        {
            // Starts empty so parameters can be added before the component is saved.
            Parameters = new List<ParameterForChainComponentOfTypePlugin>();
        }

        /// <summary>
        /// Adds a new parameter. currently the system does not support any additional constructor logic, hence, we only added AddParameter(ParameterDefinition)
        /// this method's signature specifies what type of paramter it is expecting, making the client code responsible for converting the parameter to the proper object.
        /// if this method doesn't receive what he expects, it attempts to convert the parameter to a ParameterExlicitValueOverride object, that will hold the value of the the parameter. 
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public virtual void AddParameter(ParameterForPluginDefinition parameter)
        {
            ParameterForChainComponentOfTypePlugin newParameter;
            // A dump-name parameter becomes a DumpNameChainComponentOfTypePlugin and marks this
            // component as an input call. RemoveParameter does not clear that flag.
            if (parameter is DumpNameParameterDefinition)
            {
                newParameter = CreateParameterForChainComponentOfTypePlugin<DumpNameChainComponentOfTypePlugin>(parameter);
                IsInputCall = true;
            }
            else
            {
                // Every other parameter becomes a plain value copy.
                newParameter = CreateParameterForChainComponentOfTypePlugin<ParameterForChainComponentOfTypePlugin>(parameter);
            }

            // The component holds copies, never the plugin's own parameter objects. Calling this
            // twice for the same source creates two separate objects.
            AddParameter(newParameter);
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameterDefinition">The parameter definition.</param>
        public virtual void AddParameter(ParameterForChainComponentOfTypePlugin parameterDefinition)
        {
            // An object already in the list, compared with ==, is skipped, so its owner is set
            // only when it is actually added.
            ParameterForChainComponentOfTypePlugin parameter = Parameters.FirstOrDefault(c => c == parameterDefinition);
            if (parameter == null)
            {
                parameterDefinition.ChainComponentOfTypePluginDefinition = this;
                Parameters.Add(parameterDefinition);
            }
        }

        /// <summary>
        /// Removes the parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>the removed parameter.</returns>
        public virtual ParameterDefinition RemoveParameter(ParameterForPluginDefinition parameter)
        {
            // Matches by Name, because the stored entries are copies and not the plugin's objects.
            // Only the first match is removed, and null comes back when none matches. A null
            // argument throws once the list has an entry.
            ParameterForChainComponentOfTypePlugin result = Parameters.FirstOrDefault(c => c.Name == parameter.Name);
            if (result != null)
            {
                // The back reference is cleared so the detached parameter no longer points at this
                // component.
                result.ChainComponentOfTypePluginDefinition = null;
                Parameters.Remove(result);
            }

            return result;
        }

        /// <summary>
        /// Returns a textual representation of the encapsulated plugin.
        /// </summary>
        /// <returns>a  textual representation of the encapsulated plugin.</returns>
        public override string GetComponentName()
        {
            // An unset plugin yields an empty string. A plugin with a null Name returns null.
            if (PluginDefinition == null)
            {
                return string.Empty;
            }

            return PluginDefinition.Name;
        }

        /// <summary>
        /// Create a ParameterForChainComponentOfTypePlugin of type T and grab the values from the
        /// ParameterDefinition.
        /// </summary>
        /// <typeparam name="T">inherits ParameterForChainComponentOfTypePlugin, the created type.</typeparam>
        /// <param name="parameter">ParameterDefinition, an exising parameter with its values.</param>
        /// <returns>Returns a new type T with data from ParameterDefinition.</returns>
        private ParameterForChainComponentOfTypePlugin CreateParameterForChainComponentOfTypePlugin<T>(ParameterForPluginDefinition parameter)
            where T : ParameterForChainComponentOfTypePlugin, new()
        {
            // The owner is set here already. Type and IsNullable come from the source and replace
            // the defaults of T's constructor.
            var newParameter = new T
            {
                ChainComponentOfTypePluginDefinition = this,
                Description = parameter.Description,
                IsNullable = parameter.IsNullable,
                IsOptional = parameter.IsOptional,
                Name = parameter.Name,
                Type = parameter.Type,
                Value = parameter.Value
            };

            return newParameter;
        }
    }
}
