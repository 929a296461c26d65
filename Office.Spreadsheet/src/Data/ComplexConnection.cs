using Office.Core.Serialization;

namespace Office.Spreadsheet.Data
{
	/// <summary>
	/// A connection element with more than one properties child, such as dbPr followed by olapPr.
	/// The shared attributes live on this object; each part keeps the settings of its own child.
	/// </summary>
	public class ComplexConnection : DataConnection
	{
		private readonly DataConnection _connection;
		private readonly DataConnection _previous;

		/// <summary>
		/// connection holds the child read last; previous holds the children read before it.
		/// </summary>
		public ComplexConnection(DataConnection connection, DataConnection previous)
		{
			_connection = connection;
			_previous = previous;
		}

		public DataConnection Connection
		{
			get { return _connection; }
		}

		public DataConnection Previous
		{
			get { return _previous; }
		}

		internal override void Initialize()
		{
		}

		/// <summary>
		/// The parts are read one by one by DataConnection.ReadConnection, never through here.
		/// </summary>
		internal override void ReadProperties(ReadContext context)
		{
		}

		/// <summary>
		/// The children are written in the order they were read.
		/// </summary>
		internal override void WriteProperties(WriteContext context)
		{
			_previous.WriteProperties(context);
			_connection.WriteProperties(context);
		}

		/// <summary>
		/// The type attribute that was read is kept; without one, the type a part reports for
		/// itself is taken.
		/// </summary>
		internal override void SetTypeIfNecessary()
		{
			if (Type == DataConnectionType.None)
				Type = _connection.Type != DataConnectionType.None ? _connection.Type : _previous.Type;
		}
	}
}
