/*
 * A value pairing an optional prefix with a local name, parsed from and printed back to
 * prefix:local form and compared either exactly or ignoring case.
 */
using System;

namespace Office.Vml.Parsing
{
    struct QualifiedName
    {
        public static QualifiedName Empty = new QualifiedName(String.Empty, String.Empty);
        readonly string _localName;
        readonly string _prefix;

        public QualifiedName(string prefix, string localName)
        {
            _prefix = prefix;
            _localName = localName;
        }

        public string LocalName { get { return _localName; } }

        public string Prefix { get { return _prefix; } }

        public static QualifiedName Parse(string fullName)
        {
            // Null input gives a null prefix and an empty local name; "shape" gives (null,
            // "shape"), "v:shape" gives ("v", "shape"), and two or more colons throw with the full
            // name as the message.
            if (fullName == null)
                return new QualifiedName(null, String.Empty);
            var parts = fullName.Split(':');
            switch (parts.Length)
            {
                case 1:
                    return new QualifiedName(null, parts[0]);
                case 2:
                    return new QualifiedName(parts[0], parts[1]);
                default:
                    throw new InvalidOperationException(fullName);
            }
        }

        public override string ToString()
        {
            // A null or empty prefix prints just the local name.
            if (String.IsNullOrEmpty(Prefix))
                return LocalName;
            else
                return Prefix + ":" + LocalName;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is QualifiedName))
                return false;
            else
                return Equals((QualifiedName)obj);
        }

        public bool Equals(QualifiedName name)
        {
            // Compares ordinally, and a null prefix differs from an empty one, so Parse("") does
            // not equal Empty.
            return name.Prefix == Prefix && name.LocalName == LocalName;
        }

        public bool Equals(QualifiedName name, bool ignoreCase)
        {
            // The case-insensitive path uses the current culture.
            if (!ignoreCase)
                return Equals(name);
            else
                return String.Compare(name.Prefix, Prefix, true) == 0
                    && String.Compare(name.LocalName, LocalName, true) == 0;
        }
    }
}
