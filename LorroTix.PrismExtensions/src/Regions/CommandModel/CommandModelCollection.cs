/*
 * Observable, bulk-capable list type that holds a group's command model children.
 */
using LorroTix.Collections.Observables;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
  public class CommandModelCollection : BulkObservableCollection<CommandModelBase>
  {
  }
}
