/*
 * Makes the XAML Reference markup extension return null instead of resolving a named object in
 * three cases: no service provider, a target object in design mode, or no XAML name resolver.
 * Otherwise it defers to the base lookup by Name.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace LorroTix.WpfComponents.MarkupExtensions
{
    [ContentProperty("Name")]
    public class Reference : System.Windows.Markup.Reference
    {
        public Reference()
        {
            // Nothing to do
        }

        public Reference(string name)
            : base(name)
        {
            // Nothing to do
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                return null;
            }

            IProvideValueTarget valueTargetProvider = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (valueTargetProvider != null)
            {
                DependencyObject obj = valueTargetProvider.TargetObject as DependencyObject;
                // In design mode the target receives null rather than a resolved reference.
                if (obj != null && System.ComponentModel.DesignerProperties.GetIsInDesignMode(obj))
                {
                    return null;
                }
                // without a name resolver the reference cannot be resolved, hence we return null
                if (serviceProvider.GetService(typeof(System.Xaml.IXamlNameResolver)) == null)
                {
                    return null;
                }
            }
            // Also reached when no IProvideValueTarget is offered, in which case the name-resolver
            // check is skipped.
            return base.ProvideValue(serviceProvider);
        }
    } // End class.

} // End namespace.
