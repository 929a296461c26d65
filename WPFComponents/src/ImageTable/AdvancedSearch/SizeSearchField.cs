/*
 * Filters item sizes against a user-entered threshold and a comparison operator. Changing either
 * property raises change notifications and calls InvokeRefreshFilter so the base search field can
 * re-apply Filter. An item passes only while a threshold is set, and Clear drops the threshold by
 * writing the field directly, so it skips this class's notifications before calling the base
 * Clear.
 */
using System;
using System.Collections.Generic;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class SizeSearchField : SearchField<long>
    {
        public SizeSearchField(int index, string name, string title) : base(index, name, title)
        {
        }

        private long? _value;
        public long? Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
                InvokePropertyChanged(nameof(Value));
                // HasValue is derived from Value, so it is notified too, letting bound views
                // update.
                InvokePropertyChanged(nameof(HasValue));
                InvokeRefreshFilter();
            }
        }

        private SizeOperatorType _operatorType;
        public SizeOperatorType OperatorType
        {
            get
            {
                return _operatorType;
            }

            set
            {
                _operatorType = value;
                InvokePropertyChanged(nameof(OperatorType));
                InvokeRefreshFilter();
            }
        }

        public override bool Filter(long obj)
        {
            switch (OperatorType)
            {
                // With Value 100 and GreaterThan, 150 passes and 100 fails; with no Value,
                // GetValueOrDefault gives 0 but the HasValue check makes every size fail, even 0
                // under EqualsTo.
                case SizeOperatorType.GreaterThan: return obj > Value.GetValueOrDefault() && Value.HasValue;
                case SizeOperatorType.LessThan: return obj < Value.GetValueOrDefault() && Value.HasValue;
                case SizeOperatorType.EqualsTo: return obj == Value.GetValueOrDefault() && Value.HasValue;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public override bool HasValue
        {
            get
            {
                return Value.HasValue;
            }
        }

        public override List<string> EnteredValues
        {
            get
            {
                return (null);
            }
        }

        public override void Clear()
        {
            _value = null;
            base.Clear();
        }
    }
}
