/*
 * Declares an empty internal class that has no members and no behavior of its own.
 */
namespace Office.Chart
{
  internal class GraphicalObjectData
  {
  }
}
