/*
 * Holds the connection text, command, server command and command type of a database data
 * connection, and maps them to and from a "dbPr" element.
 */
using System;
using Office.Core.Serialization;



namespace Office.Spreadsheet.Data {
	public class DatabaseConnection : DataConnection {
		private string _connection;
		/// <summary>
		/// Starts at 2, the same default that ReadProperties and WriteProperties pass for
		/// "commandType".
		/// </summary>
		private int commandType=2;
		private string command;
		private string _serverCommand;

		public string Connection {
			get {
				return _connection;
			}
			set {
				_connection = value;
			}
		}

		public string Command {
			get {
				return command;
			}
			set {
				command = value;
			}
		}

		public string ServerCommand {
			get {
				return _serverCommand;
			}
			set {
				_serverCommand = value;
			}
		}

		public int CommandType {
			get {
				return commandType;
			}
			set {
				commandType = value;
			}
		}

		internal override void ReadProperties (ReadContext context) {
			// "connection" is read as a required string and the other three as optional values, so
			// Command and ServerCommand may end up null.
			using (var pr = context.Read ("dbPr")) {
				Connection = pr.GetString ("connection");
				Command = pr.GetOptionalString ("command");
				ServerCommand = pr.GetOptionalString ("serverCommand");
				CommandType = pr.GetOptionalInteger ("commandType", 2);
			}
		}

		internal override void WriteProperties (WriteContext context) {
			using (var pr = context.Write ("dbPr")) {
				pr.SetString ("connection", Connection);
				pr.SetOptionalString ("command", Command);
				pr.SetOptionalString ("serverCommand", ServerCommand);
				// Passes 2 as the default value, matching the field's initial value and the
				// default used when reading.
				pr.SetOptionalInteger ("commandType", CommandType, 2);
			}
		}

		internal override void SetTypeIfNecessary () {
			// A connection whose Type is still Unknown makes this throw NotSupportedException; any
			// other type returns without changes.
			if (Type == DataConnectionType.Unknown) {
				throw new NotSupportedException ();
			}

		}

		/// <summary>
		/// Has an empty body, so calling it changes nothing.
		/// </summary>
		internal override void Initialize () {
			
		}
	}
}
