/*
 * A List of DataSignatureDescriptor with no added members; the second constructor copies the given
 * sequence's items into the new list.
 */
using System.Collections.Generic;

namespace DataFilesConfig.DataSignature
{
    public class DataSignatureDescriptorCollection : List<DataSignatureDescriptor>
    {
        public DataSignatureDescriptorCollection()
        {
        }

        public DataSignatureDescriptorCollection(IEnumerable<DataSignatureDescriptor> dataSignatureDescriptors) :
            base(dataSignatureDescriptors)
        {
        }
    }
}
