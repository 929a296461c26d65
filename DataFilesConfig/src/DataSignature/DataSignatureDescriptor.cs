/*
 * Holds one named signature setting: an active flag, optional header and footer parts, and how far
 * each may be searched for. Two descriptors are equal when these values match, and header and
 * footer parts are compared by their text. CloneDeep rebuilds each part from deep copies of its
 * elements, so the copy can be edited without touching the source. Property setters raise
 * PropertyChanged, and the string indexer reports validation messages for Name and the two
 * offsets.
 */
using System;
using System.ComponentModel;
using Utils.Collections;
using Utils;

namespace DataFilesConfig.DataSignature
{
    /// <summary>
    /// Describes a data signature
    /// </summary>
    public class DataSignatureDescriptor : INotifyPropertyChanged, IDataErrorInfo, IDeepClonable<DataSignatureDescriptor>, IEquatable<DataSignatureDescriptor>
    {
        private bool _active;
        private string _name;
        private DataSignaturePart _header;
        private DataSignaturePart _footer;
        private int _headerMaxOffset;
        private int _footerMaxOffset;

        /// <summary>
        /// Checks the fields one at a time and returns at the first difference. Parts are compared
        /// by ToString, so two distinct part objects with the same signature text count as equal.
        /// </summary>
        public bool Equals(DataSignatureDescriptor other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other.Active != Active) return false;
            if (other.Name != Name) return false;
            // Fails when exactly one side has a header; when both are null, the next check is
            // skipped and the header counts as matching.
            if (Header == null && other.Header != null || Header != null && other.Header == null) return false;
            if (Header != null && other.Header != null && Header.ToString() != other.Header.ToString()) return false;
            if (Footer == null && other.Footer != null || Footer != null && other.Footer == null) return false;
            if (Footer != null && other.Footer != null && Footer.ToString() != other.Footer.ToString()) return false;
            if (HeaderMaxOffset != other.HeaderMaxOffset) return false;
            if (FooterMaxOffset != other.FooterMaxOffset) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an instance of a derived class never equals a
            // plain descriptor here.
            if (obj.GetType() != typeof(DataSignatureDescriptor)) return false;
            return Equals((DataSignatureDescriptor)obj);
        }

        /// <summary>
        /// Uses only Name, Header text and Footer text. Active and the offsets are left out, which
        /// keeps equal objects on equal hashes. Descriptors that differ only in HeaderMaxOffset,
        /// say 0 and 16, are unequal but share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            // A null name, a null part or a null part text each contribute 0, so no null ever
            // reaches GetHashCode.
            return (Name != null ? Name.GetHashCode() : 0) ^ (Header != null ? (Header.ToString() ?? string.Empty).GetHashCode() : 0) ^ (Footer != null ? (Footer.ToString() ?? string.Empty).GetHashCode() : 0);
        }

        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                InvokePropertyChanged("Active");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                InvokePropertyChanged("Name");
            }
        }

        public DataSignaturePart Header
        {
            get { return _header; }
            set
            {
                _header = value;
                InvokePropertyChanged("Header");
            }
        }

        public DataSignaturePart Footer
        {
            get { return _footer; }
            set
            {
                _footer = value;
                InvokePropertyChanged("Footer");
            }
        }

        public int HeaderMaxOffset
        {
            get { return _headerMaxOffset; }
            set
            {
                _headerMaxOffset = value;
                InvokePropertyChanged("HeaderMaxOffset");
            }
        }

        public int FooterMaxOffset
        {
            get { return _footerMaxOffset; }
            set
            {
                _footerMaxOffset = value;
                InvokePropertyChanged("FooterMaxOffset");
            }
        }

        /// <summary>
        /// Builds fresh parts rather than reusing Header and Footer, so edits to the clone's
        /// elements do not leak back. A null header or footer stays null in the clone.
        /// </summary>
        public DataSignatureDescriptor CloneDeep()
        {
            DataSignaturePart newHeader = null;
            DataSignaturePart newFooter = null;

            if (Header != null)
            {
                newHeader = new DataSignaturePart();
                // Copies the elements with their own deep clone and leaves the element list of the
                // original part in place.
                newHeader.SignatureElements.ReplaceRange(Header.SignatureElements.CloneDeep());
            }

            if (Footer != null)
            {
                newFooter = new DataSignaturePart();
                newFooter.SignatureElements.ReplaceRange(Footer.SignatureElements.CloneDeep());
            }

            var newDescriptor = new DataSignatureDescriptor
            {
                Active = Active,
                Name = Name,
                Header = newHeader,
                Footer = newFooter,
                HeaderMaxOffset = HeaderMaxOffset,
                FooterMaxOffset = FooterMaxOffset
            };

            return newDescriptor;
        }

        #region IDataErrorInfo members

        /// <summary>
        /// Returns null when the property is valid or the name is not one of the three checked.
        /// Otherwise it returns the message to show: an offset of 0 passes, while -1 gives the
        /// offset message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string msg = null;

                switch (columnName)
                {
                    case "Name":
                        if (string.IsNullOrEmpty(Name)) msg = "Name cannot be empty.";
                        break;

                    case "HeaderMaxOffset":
                        if (HeaderMaxOffset < 0) msg = "Offset must be equal or greater than zero.";
                        break;

                    case "FooterMaxOffset":
                        if (FooterMaxOffset < 0) msg = "Offset must be equal or greater than zero.";
                        break;
                }

                return msg;
            }
        }

        public string Error
        {
            get { return null; }
        }
        
        #endregion

        #region INotifyPropertyChanged members
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            var invoker = PropertyChanged;
            if (invoker != null) invoker(this, new PropertyChangedEventArgs(propertyName));
        }
        
        #endregion
    }
}
