/*
 * Party describes one participant of a communication: identifier, role, status, name, IP address,
 * and the delivered, read and played times. The static Create method and its MakeFrom, MakeTo and
 * MakeGeneral shortcuts build parties from source-value pairs, or from a string plus its memory
 * range, fixing the role and leaving the status Unknown. ToString renders the role, identifier,
 * name and status on one line. GetUniqueFields lists every own field except Status.
 */
using System.Collections.Generic;
using System.Text;
using Data.Fields;
using Data.Memory;
using Utils;
using Utils.Types;

namespace Data.Models
{
    public class Party : Model
    {
        public Field<string> Identifier { get; protected set; }
        public Field<PartyRole> Role { get; protected set; }
        public Field<PartyStatus> Status { get; protected set; }
        public Field<string> Name { get; protected set; }
        public Field<string> IPAddress { get; protected set; }
        public Field<TimeStamp> DateDelivered { get; protected set; }
        public Field<TimeStamp> DateRead { get; protected set; }
        public Field<TimeStamp> DatePlayed { get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Identifier", Identifier);
            yield return new KeyValuePair<string, IField>("Role", Role);
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("IPAddress", IPAddress);
            yield return new KeyValuePair<string, IField>("DateDelivered", DateDelivered);
            yield return new KeyValuePair<string, IField>("DateRead", DateRead);
            yield return new KeyValuePair<string, IField>("DatePlayed", DatePlayed);
        }      

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            // Status is reported here after Role, even though GetUniqueFields leaves it out.
            yield return new KeyValuePair<string, IField>("Identifier", Identifier);
            yield return new KeyValuePair<string, IField>("Role", Role);
            yield return new KeyValuePair<string, IField>("Status", Status);
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("IPAddress", IPAddress);
            yield return new KeyValuePair<string, IField>("DateDelivered", DateDelivered);
            yield return new KeyValuePair<string, IField>("DateRead", DateRead);
            yield return new KeyValuePair<string, IField>("DatePlayed", DatePlayed);
        }

        public Party()
        { }

        public Party(string identifier)
        {
            // The constructor that also takes a role chains here, so Identifier is set first and
            // Role afterwards.
            Identifier.Value = identifier;
        }

        public Party(string identifier, PartyRole role)
            : this(identifier)
        {
            Role.Value = role;
        }

        [PythonHide]
        public static Party Create(IReadOnlySourceValuePair identifier, PartyRole role, PartyStatus status = PartyStatus.Unknown, IReadOnlySourceValuePair name = null)
        {
            // The nested initialisers assign Value on the Role and Status field objects the
            // instance already has, rather than replacing those properties.
            var result = new Party
            {
                Role = { Value = role },
                Status = { Value = status }
            };

            result.Identifier.Init(identifier);

            // Name is only initialised when a name pair is given and its value, cast to string, is
            // non-empty. A name pair whose value is not a string makes the cast throw.
            if (name != null && !string.IsNullOrEmpty((string)name.Value))
                result.Name.Init(name);

            return result;
        }

        public override SelectTypes SelectType
        {
            get { return SelectTypes.Model; }
        }

        public override string ToString()
        {
            var result = new StringBuilder();

            // A General party shows just the identifier and name, such as "+123 Ann". Any other
            // role is prefixed with the role's enum name, such as "From: +123 Ann".
            switch (Role.Value)
            {
                case PartyRole.General:
                    result.AppendFormat("{0} {1}", Identifier.Value, Name.Value);
                    break;
                default:
                    result.AppendFormat("{0}: {1} {2}", Role.Value, Identifier.Value, Name.Value);
                    break;
            }

            // An Unknown status adds nothing, and any other status appends its enum name in
            // parentheses after the line.
            switch (Status.Value)
            {
                case PartyStatus.Unknown:
                    break;
                default:
                    result.AppendFormat(" ({0})", Status.Value);
                    break;
            }

            return result.ToString();
        }

        [PythonHide]
        public static Party MakeFrom(IReadOnlySourceValuePair identifier, IReadOnlySourceValuePair name = null)
        {
            // Every MakeFrom, MakeTo and MakeGeneral overload goes through Create with status
            // Unknown; only the role differs between them.
            return Create(identifier, PartyRole.From, PartyStatus.Unknown, name);
        }

        [PythonHide]
        public static Party MakeFrom(string value, MemoryRange source)
        {
            // The string overloads pair the value with its memory range in a SourceValuePair and
            // pass no name, so the Name field is left unset.
            return MakeFrom(new SourceValuePair<string>(value, source), null);
        }

        [PythonHide]
        public static Party MakeTo(IReadOnlySourceValuePair identifier, IReadOnlySourceValuePair name = null)
        {
            return Create(identifier, PartyRole.To, PartyStatus.Unknown, name);
        }

        [PythonHide]
        public static Party MakeTo(string value, MemoryRange source)
        {
            return MakeTo(new SourceValuePair<string>(value, source), null);
        }

        [PythonHide]
        public static Party MakeGeneral(IReadOnlySourceValuePair identifier, IReadOnlySourceValuePair name = null)
        {
            return Create(identifier, PartyRole.General, PartyStatus.Unknown, name);
        }

        [PythonHide]
        public static Party MakeGeneral(string value, MemoryRange source)
        {
            return MakeGeneral(new SourceValuePair<string>(value, source), null);
        }
    }
}
