/*
 * Declares a generic one-argument function delegate and a callback that receives an Axis.
 */
namespace Office.Chart
{
	internal delegate T2 Func<T1, T2>(T1 param1);

	internal delegate void ResolverAction(Axis a);
}
