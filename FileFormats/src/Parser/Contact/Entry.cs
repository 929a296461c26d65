/*
 * Holds a text value tagged with a field type, with equality over both and ordering by type alone.
 * Equality compares text through ToString, so null and empty values count as equal.
 */
using System;
using FileFormats.DALRARIO;

namespace Parser.Contact {
	public class Entry : IComparable {
		public string Value { get; set; }
		public FieldType Type { get; set; }

		public Entry() {
			Value = string.Empty;
		}

		public Entry(string value) {
			Value = value;
		}

		public Entry(FieldType eType) : this() {
			Type = eType;
		}

		public Entry(FieldType eType, string value) {
			Type = eType;
			Value = value;
		}

		public Entry(Entry entry) {
			// A null source leaves the defaults in place, and an empty source value leaves Value
			// null rather than empty.
			if (null == entry || this == entry) {
				return;
			}
			if (!string.IsNullOrEmpty(entry.Value)) {
				Value = (string)entry.Value.Clone();
			}
			Type = entry.Type;
		}

		public override string ToString() {
			if (Value != null) {
				return Value;
			}
			return string.Empty;
		}

		public override bool Equals(object obj) {
			var entry = obj as Entry;
			if (entry == null) {
				return false;
			}
			if (string.Compare(ToString(), entry.ToString()) != 0) {
				return false;
			}
			return Type == entry.Type;
		}

		public static bool operator ==(Entry _objA, Entry _objB) {
			if (ReferenceEquals(_objA, _objB)) {
				return true;
			}
			if (null == _objA || null == _objB) {
				return false;
			}
			return _objA.Equals(_objB);
		}

		public static bool operator !=(Entry _objA, Entry _objB) {
			return !(_objA == _objB);
		}

		public override int GetHashCode() {
			// Null and empty values both hash as 0, which matches Equals treating them alike.
			return (string.IsNullOrEmpty(Value) ? 0 : Value.GetHashCode()) ^
					Type.GetHashCode();
		}

		//implements IComparable
		public int CompareTo(object obj) {
			var entry = obj as Entry;
			if (null == entry) {
				return 1;
			}
			// Only Type decides the order, so same-type entries compare as 0 whatever their
			// values.
			if (Type == entry.Type) {
				return 0;
			}
			return (Type < entry.Type) ? -1 : 1;
		}
	}
}
