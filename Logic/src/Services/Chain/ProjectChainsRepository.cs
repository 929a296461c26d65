/*
 * Pairs a project with the set of chains running against it; RunChain adds each chain at its start
 * and removes it afterwards.
 */
namespace Logic.Services.Chain
{
    using System.Collections.Generic;

    using Data;

    public class ProjectChainsRepository
    {
        public ProjectState Project { get; set; }
        public HashSet<Chain> Chains { get; private set; }

        public ProjectChainsRepository()
        {
            Chains = new HashSet<Chain>();
        }

    }
}
