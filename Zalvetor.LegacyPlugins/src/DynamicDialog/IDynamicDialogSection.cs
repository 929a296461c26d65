/*
 * Contract for dialog sections that report validity, an error text and offending field names.
 */
using System.ComponentModel.Design;


namespace Zalvetor.LegacyPlugins.DynamicDialog
{
    public interface IDynamicDialogSection
    {
        bool Validate(out string errorString, out string[] problematicFieldNames);
    }
}
