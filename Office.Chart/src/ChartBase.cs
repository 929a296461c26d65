using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Office.Core.Serialization;
using System.Collections.ObjectModel;

namespace Office.Chart
{
    /// <summary>
    /// Represents the basic type of all charts (2D surface, 3D surface, line, pie, bar, etc.)
    /// </summary>
    public abstract class ChartBase : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        private ExtensionElement _extension;

        /// <summary>
        /// Gets / sets the extension element of the chart.
        /// </summary>
        public ExtensionElement Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        /// <summary>
        /// Verifies that the axes are correctly specified in the chart.
        /// </summary>
        protected abstract void VerifyAxes();

        internal abstract void ReadXmlCore(ReadContext context);
        internal abstract void WriteXmlCore(WriteContext context);
        internal abstract IEnumerable<Axis> GetAxes();

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property is changed on a chart type.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every change to the returned collection renumbers all its series from zero in collection
        /// order. Index and Order then always match each series' position. For example, removing
        /// the first of three series renumbers the other two as 0 and 1.
        /// </summary>
        internal ObservableCollection<T> CreateSeriesCollection<T>() where T : Series
        {
            var coll = new ObservableCollection<T>();

            coll.CollectionChanged += (_, __) =>
            {
                int order1 = 0;
                foreach (Series s in coll)
                {
                    //series are re-indexed whenever their container collection is modified
                    s.Index = order1;
                    s.Order = (order1++);
                }
            };

            return coll;
        }

        internal void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IOfficeXmlSerializable Members

        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            var owner = ReadContextData.GetThemeOwner(context);
            ReadXmlCore(context);
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            // The axis check runs before any chart markup is written.
            VerifyAxes();
            WriteXmlCore(context);
        }

        #endregion

        /// <summary>
        /// Repoints every axis that crossed oldAxis so that it crosses newAxis instead. Null
        /// entries from GetAxes are skipped. A null oldAxis is ignored, so axes without a crossing
        /// axis are not all reassigned.
        /// </summary>
        internal void ReplaceCrossAxis(Axis oldAxis, Axis newAxis)
        {
            if (oldAxis == null) return;
            foreach (var axis in GetAxes().Where(aa=>aa!=null))
            {
                if (axis.CrossAxis == oldAxis)
                    axis.CrossAxis = newAxis;
            }
        }

        /// <summary>
        /// Does the same repointing when an axis value changes. Nothing happens if the value is
        /// unchanged or the old axis was null.
        /// </summary>
        internal void OnAxisChanged(Axis oldValue, Axis newValue)
        {
            if (oldValue == newValue) return;
            if (oldValue == null) return;

            foreach (var axis in GetAxes().Where(a=>a!=null))
            {
                if (axis.CrossAxis == oldValue)
                    axis.CrossAxis = newValue;
            }
        }
    }
}
