/*
 * Typed collections of caption/value pairs: a list of pairs, and a list of such lists with a
 * division line text that both constructors set to "* * *".
 */
using Reports.NewDocumentReport.Elements.Collections;

namespace Reports.NewDocumentReport.Elements.Strings.WordSimpleElements
{
    public class ListOfPairStringElement : CollectionElement<PairStringElement>
    {
        public ListOfPairStringElement()
        {}

        /// <summary>
        /// Elements are added in the order given; with no arguments the list stays empty.
        /// </summary>
        public ListOfPairStringElement(params PairStringElement[] elements)
        {
            AddRange(elements);
        }
    }

    public class ListOfPairStringElementCollection : CollectionElement<ListOfPairStringElement>
    {
        public string DivisionLine
        {
            get; 
            set;
        }

        public ListOfPairStringElementCollection()
        {
            DivisionLine = "* * *";
        }

        public ListOfPairStringElementCollection(params ListOfPairStringElement[] elements)
        {
            DivisionLine = "* * *";
            AddRange(elements);
        }
    }
}
