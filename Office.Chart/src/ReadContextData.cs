/*
 * Bundles an axis resolver, a theme owner and a reference factory for chart reading. Static
 * helpers fetch each of these by type from a ReadContext's data store.
 */
using Office.Core.Serialization;
using Office.Drawing;
namespace Office.Chart
{
  internal class ReadContextData
  {
    public readonly AxisResolver AxesResolver;
    public readonly IReferenceFactory ReferenceResolver;
    public readonly IThemedElement ThemeOwner;

    public ReadContextData(AxisResolver axesResolver, IThemedElement themeOwner, IReferenceFactory referenceResolver)
    {
      ThemeOwner = themeOwner;
      AxesResolver = axesResolver;
      ReferenceResolver = referenceResolver;
    }

    internal static AxisResolver GetAxisResolver(ReadContext ctx)
    {
      // Returns whatever the context stores for this type, which may be null.
      return ctx.GetData<AxisResolver>();
    }

    internal static IThemedElement GetThemeOwner(ReadContext ctx)
    {
      return ctx.GetData<IThemedElement>();
    }

    internal static IReferenceFactory GetReferenceFactory(ReadContext ctx)
    {
      var res = ctx.GetData<IReferenceFactory>();
      if (res == null)
      {
        res = new CannonicalReferenceFactory();
      }
      return res;
    }
  }
}
