/*
 * Holds one worksheet sort definition: the target range and its text reference, whether sorting
 * runs by column, case sensitivity, the sort method and an ordered list of sort conditions.
 * ReadXml and WriteXml move these values between a "sortState" element and this object, resolving
 * the range from the worksheet carried by the read context. Compare chains the conditions so that
 * the first one that tells two rows or columns apart decides their order.
 */
using System.Text;
using System.IO.Packaging;
using Office.Core.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Office.Spreadsheet
{
    public class SortState : IOfficeXmlSerializable, INotifyPropertyChanged
    {
       
        #region Private fields

        Range _range;
        bool columnSort;
        bool caseSensitive;
        SortMethod sortMethod;
        string _ref;
        ObservableCollection<SortCondition> _sortConditions = new ObservableCollection<SortCondition>();

        #endregion

        #region Constructors

        public SortState()
        {}

        public SortState(Range range)
        {
            _range = range;
        }

        #endregion

        #region Implementation of IOfficeXMLSerializable interface

        /// <summary>
        /// Needs a Worksheet stored in the context through GetData, because the "ref" attribute is
        /// turned into a Range with that worksheet's GetRange.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext srtReadContext = context.Read("sortState"))
            {
                columnSort = srtReadContext.GetOptionalBoolean("columnSort", false);
                IsCaseSensitive = srtReadContext.GetOptionalBoolean("caseSensitive", false);
                sortMethod = srtReadContext.GetOptionalEnum<SortMethod>("sortMethod", SortMethod.None);

                Worksheet srtWorksheet = context.GetData<Worksheet>();
                Reference = srtReadContext.GetString("ref");
                Range = srtWorksheet.GetRange(Reference);

                // Clearing first means reading into a reused object replaces its old conditions
                // instead of appending to them.
                SortConditions.Clear();
                // Loops while the reader sits on a sortCondition element, so each condition's
                // ReadXml must move the reader past its own element or this loop never ends.
                while (srtReadContext.ReaderLocalName == "sortCondition")
                {
                    SortCondition srtCond = new SortCondition(this);
                    ((IOfficeXmlSerializable)srtCond).ReadXml(srtReadContext);
                    SortConditions.Add(srtCond);
                }
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext srtWriteContext = context.Write("sortState"))
            {
                // These default values match the ones ReadXml falls back to, so a value equal to
                // its default reads back unchanged.
                srtWriteContext.SetOptionalBoolean("columnSort", columnSort, false);
                srtWriteContext.SetOptionalBoolean("caseSensitive", IsCaseSensitive, false);
                srtWriteContext.SetOptionalEnum<SortMethod>("sortMethod", sortMethod, SortMethod.None);
                srtWriteContext.SetString("ref", Reference);
                foreach (SortCondition sc in SortConditions)
                    srtWriteContext.WriteElement(sc);
            }
        }
        #endregion

        #region Properties

        public Range Range
        {
            get { return _range; }
            set { _range = value; }
        }


        /// <summary>
        /// Only this setter raises PropertyChanged; the other setters, and ReadXml's direct write
        /// to columnSort, change state without notifying.
        /// </summary>
        public bool SortByColumn   
        {
            get { return columnSort; }
            set { 
                columnSort = value; 
                notifyPropertyChanged("SortByColumn");
            }
        }

        public bool IsCaseSensitive   
        {
            get { return caseSensitive; }
            set { caseSensitive = value; }
        }

        public SortMethod SortMethod
        {
            get { return sortMethod; }
            set { sortMethod = value; }
        }

        public string Reference
        {
            get { return _ref; }
            set { _ref = value; }
        }

        public ObservableCollection<SortCondition> SortConditions
        {
            get { return _sortConditions; }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        void notifyPropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// With conditions A then B, when A returns 0 for the two ranges, B's result decides; an
        /// empty list or all ties gives 0.
        /// </summary>
        internal int Compare(PartialRowOrColumnRange r1, PartialRowOrColumnRange r2)
        {
            foreach (SortCondition sc in SortConditions)
            {
                int res = sc.Compare(r1, r2);
                if (res != 0)
                    return res;
            }
            return 0;
        }
    }
}
