/*
 * Carries the data for ChainStartedEvent, set only by the constructor: the new chain's Guid, its
 * project, and the definition passed to RunChain.
 */
using System;

namespace Logic.Services.Chain
{
	using Data;

    using Zalvetor.Physical.Chains.Domain;

	public class ChainStartedEventArgs : EventArgs
	{
		public ChainStartedEventArgs(Guid guid, ProjectState projectState, ChainDefinition chain)
		{
			Guid = guid;
			ProjectState = projectState;
			Chain = chain;
		}

		public Guid Guid { get; private set; }
		public ProjectState ProjectState { get; private set; }
		public ChainDefinition Chain { get; private set; }
	}
}
