/*
 * Defines a collection of report elements laid out in one direction. Every constructor ends in the
 * last one, which sets Orientation and then adds the given elements in order. Constructors that
 * take no orientation default to vertical.
 */
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Elements.Collections
{
    using System.Collections.Generic;
    using Common.Resources;

    using Reports.NewDocumentReport.Elements.Specialized;
    using Reports.NewDocumentReport.Elements.Strings;

    /// <summary>
    /// Fixes the generic collection's item type to IElement, so Stack and its subclasses hold any
    /// report element.
    /// </summary>
    public abstract class CollectionElement : CollectionElement<IElement>
    {

    }
    
    
    public class Stack : CollectionElement
    {
        public OrientationType Orientation { get; set; }

        public Stack(params IElement[] elements) : this(OrientationType.Vertical, elements)
        {

        }

        public Stack() : this(OrientationType.Vertical)
        {
        }

        public Stack(OrientationType orientation)
            : this(orientation, new IElement[]{})
        {
            
        }

        public Stack(OrientationType orientation, params IElement[] elements)
        {
            this.Orientation = orientation;
            this.AddRange(elements);
        }

        public enum OrientationType
        {
            Vertical, Horizontal
        }
    }
}
