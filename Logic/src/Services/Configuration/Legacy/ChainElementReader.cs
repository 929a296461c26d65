/*
 * Loads chain elements from the "chainelements" table: each row's content column is decrypted,
 * parsed as XML and read as a chain or a plugin according to its isChain flag, keyed by element
 * Id. Calls inside chains that point at other elements are collected by target Id. ReadElements
 * then asks the context for all those targets in one read and sets each call's Target.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;
using Logic.Chains;
using Services.Db;
using Services.Db.Interfaces;
using Zalvetor.Common.Services.Security;

namespace Logic.Services.Configuration.Legacy
{
	internal class ChainElementReader : AbstractReader<IChainElement>
	{
		/// <summary>
		/// Maps each target element Id to every call that refers to it; the set drops a call added
		/// twice for the same Id.
		/// </summary>
		private Dictionary<Guid, HashSet<ChainCallDef>> _callsToLoad = new Dictionary<Guid, HashSet<ChainCallDef>>();
		public ChainElementReader(IDbCommand command, IDbContext context)
			: base(command, context)
		{
		}

		protected virtual string Decrypt(string content)
		{
			content = EncryptionUtil.DecryptBlob(content);
			return content;
		}

		protected override KeyValuePair<Guid, IChainElement> ReadElement(IDataReader dataReader)
		{
			string content = Decrypt(DbHelpers.GetString(dataReader, "content"));
			bool isChain = dataReader.GetBoolean(dataReader.GetOrdinal("isChain"));

			XElement rootElement = XElement.Parse(content);

			IChainElement element;

			if (isChain)
			{
				ChainReader chainReader = new ChainReader(rootElement);
				element = chainReader.Read();
				AddCalls(chainReader.CallsToLoad);
			}
			else
			{
				PluginReader pluginReader = new PluginReader(rootElement);
				element = pluginReader.Read();
			}

			return new KeyValuePair<Guid, IChainElement>(element.Id, element);
		}

		private void AddCalls(IEnumerable<KeyValuePair<Guid, ChainCallDef>> callsToLoad)
		{
			HashSet<ChainCallDef> callsList;

			foreach (var pair in callsToLoad)
			{
				if (!_callsToLoad.TryGetValue(pair.Key, out callsList))
				{
					callsList = _callsToLoad[pair.Key] = new HashSet<ChainCallDef>();					
				}
				callsList.Add(pair.Value);
			}
		}

		protected override IEnumerable<KeyValuePair<Guid, IChainElement>> ReadElements(IDbCommand command)
		{
			IEnumerable<KeyValuePair<Guid, IChainElement>> res = base.ReadElements(command);

			// Passes all gathered Ids at once, so one context read resolves every pending call.
			IEnumerable<IChainElement> innerTargets = _context.Read<IChainElement>(_callsToLoad.Keys);
			foreach (IChainElement target in innerTargets)
			{
				foreach (ChainCallDef callDef in _callsToLoad[target.Id])
				{
					callDef.Target = target;
				}
			}

			return res;
		}

		protected override string TableName
		{
			get
			{
				return "chainelements";
			}
		}
	}
}
