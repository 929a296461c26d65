/*
 * A ListCollectionView over a non-generic IList that adds nothing to its base class.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Data;

namespace WPFComponents.ImageTable
{
    public class DataGridListCollectionView : ListCollectionView
    {
        public DataGridListCollectionView(IList list)
            : base(list)
        {
        }

    }
}
