using System.Collections.Generic;
using Data.Memory;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation.DataControllers.DataContainers;

namespace Presentation.DataControllers
{
    /// <summary>
    /// Turns a memory node into the data contents shown for the chosen display method. It yields at
    /// most one item: a binary view of the node, or highlights passed in through a factory delegate
    /// so they are not built here.
    /// </summary>
    internal static class MemoryNodeController
    {
        public static IEnumerable<IDataContent> GetDataContents(MemoryNode memoryNode, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Binary)
            {
                yield return new GenericDataContent<MemoryRange>("Binary", memoryNode);
            }
            // Highlights need both the Highlights method and the MemoryRange.PrepareForHighlights
            // flag; otherwise nothing is yielded and the sequence is empty.
            if (displayMethod == DisplayMethod.Highlights && MemoryRange.PrepareForHighlights)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(Highlights.FromMemoryRange(memoryNode)));
            }
        }
    }
}
