/*
 * Models a chain: an ordered collection of ChainCallDef steps whose targets may be plugins or
 * further chains, plus a Contract, output parameters and optional calls. Several members walk the
 * nested structure recursively: they count elements, resolve a flattened index to a name, collect
 * dump names from input calls, and gather used plugins and element ids. Identity is the Id. The
 * chain also looks up, through the catalog, the chains and devices that use it. When removed from
 * references, it strips calls to itself from the chains that use it and saves them through
 * UserCatalogContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common.Resources;
using Logic.ChainPlugins;
using Logic.Services.Configuration;
using Services.Db;
using Utils.Collections;

namespace Logic.Chains
{

    public class ChainDef : IEquatable<ChainDef>, IChainElement, INotifyPropertyChanged, IDbItem
    {
        /// <summary>
        /// New chains start with IsNew true, and Update sets it to false.
        /// </summary>
        public ChainDef()
        {
            Id = Guid.NewGuid();
            Contract = new Contract();
            Calls = new ObservableCollection<ChainCallDef>();
            OutParameters = new ObservableList<IParam>();
            Optionals = new ObservableList<ChainCallDef>();
            IsNew = true;
        }

        public bool IsNew
        {
            get;
            set;
        }

        /// <summary>
        /// Calls are added in the given order. An empty params array gives a chain with no calls.
        /// </summary>
        public ChainDef(String name, params ChainCallDef[] chainCalls)
            : this()
        {
            Name = name;
            foreach (var chainCall in chainCalls)
            {
                Calls.Add(chainCall);
            }
        }

        public Guid Id
        {
            get; set;
        }

        #region Implementation of IChainElement

        public bool IsBuiltIn
        {
            get; set;
        }

        private string _name;
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public Type Type
        {
            get { return typeof(ChainDef); }
        }

        public ObservableCollection<ChainCallDef> Calls
        {
            get; private set;
        }

        public Contract Contract
        {
            get;
            set;
        }

        #endregion

        public ObservableList<ChainCallDef> Optionals
        {
            get;
            private set;
        }

        public ObservableList<IParam> OutParameters
        {
            get; private set;
        }

        private string _description;

        public String Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        #region Equitable boilerplate
        public bool Equals(ChainDef other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Id.Equals(Id);
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type ChainDef, so an object of a derived type compares unequal
            // here unless it is the same reference.
            if (obj.GetType() != typeof(ChainDef)) return false;
            return Equals((ChainDef)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static bool operator ==(ChainDef left, ChainDef right)
        {
            return Object.Equals(left, right);
        }

        public static bool operator !=(ChainDef left, ChainDef right)
        {
            return !Object.Equals(left, right);
        }
        #endregion
        #region ICollection Implementations

        /// <summary>
        /// Count and the indexer see only the direct calls, not elements inside nested chains;
        /// GetNumberOfElements counts those.
        /// </summary>
        public int Count
        {
            get { return Calls.Count; }
        }

        public ChainCallDef this[int index]
        {
            get { return Calls[index]; }
        }
        #endregion


        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        /// <summary>
        /// Each call counts once, and a call to a nested chain also adds that chain's own count.
        /// Example: calls P1, C(P2, P3), P4 give 1 + (1 + 2) + 1 = 5.
        /// </summary>
        public int GetNumberOfElements()
        {
            int sum = 0;
            foreach (var chainCall in Calls)
            {
                var chain = chainCall.Target as ChainDef;
                if (chain != null)
                {
                    sum++;
                    sum += chain.GetNumberOfElements();
                }
                else
                {
                    sum++;
                }
            }

            return sum;
        }

        /// <summary>
        /// plc is a position in the flattened order that GetNumberOfElements counts: each call,
        /// followed for a nested chain by its elements. With P1, C(P2, P3), P4, position 0 is P1, 1
        /// is C, 2 is P2 and 4 is P4. A position past the end, or a call without a target, gives an
        /// empty string.
        /// </summary>
        public string GetChainName(int plc)
        {
            string res = string.Empty;
            int pos = plc;

            foreach (var chainCall in Calls)
            {
                if (pos == 0) { res = chainCall.Target != null ? chainCall.Target.Name : string.Empty; break; }

                pos--;

                var chain = chainCall.Target as ChainDef;
                if (chain != null)
                {
                    int count = chain.GetNumberOfElements();

                    // For plc 4: P1 leaves pos at 3, and C's own slot leaves it at 2, which is not
                    // below C's count of 2. So 2 is subtracted and P4 is reached at 0.
                    if (pos >= count)
                        pos -= count;
                    else
                    {
                        res = chain.GetChainName(pos); break;
                    }
                }
            }

            return res;
        }

        public static ChainDef FromPluginDefs(IEnumerable<PluginDef> pluginDefs)
        {
            // An empty sequence gives null rather than an empty chain. The sequence is enumerated
            // twice, once by Any and once by Select.
            if (!pluginDefs.Any())
                return null;

            var chain = new ChainDef();
            // Each plugin gets its own ChainCallDef, whose constructor fills Parameters from the
            // plugin's contract.
            foreach (var plugin in pluginDefs.Select(p => new ChainCallDef(p)))
            {
                chain.Calls.Add(plugin);
            }
            return chain;
        }

        public bool IsChain
        {
            get { return true; }
        }

        protected IEnumerable<string> AllDumpNames
        {
            get
            {
                foreach (var chainCall in Calls)
                {
                    var target = chainCall.Target;
                    if (target != null)
                    {

                        // A nested chain contributes its Images first. Then, if the call itself is
                        // marked as an input call, its own dump parameters follow.
                        if (target is ChainDef)
                        {
                            foreach (var subDump in ((ChainDef)target).Images)
                            {
                                yield return subDump;
                            }
                        }
                        if (chainCall.IsInputCall)
                        {
                            var dumpParams = target.Contract.Input.Where(p => p.IsDumpName);
                            foreach (var dump in dumpParams)
                            {
                                // The value comes from the call's parameter with the same name.
                                // Only non-null ConstParam values are yielded, as their ToString
                                // text.
                                var dumpEntry = chainCall.Parameters.FirstOrDefault(p => p.Name == dump.Name);
                                if (dumpEntry != null && dumpEntry is ConstParam)
                                {
                                    var constValue = (dumpEntry as ConstParam).Value;
                                    if (constValue != null)
                                    {
                                        yield return constValue.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable<string> Images
        {
            get
            {
                // Duplicates across calls and nested chains are dropped, keeping the order of
                // first occurrence.
                return AllDumpNames.Distinct();
            }
        }

        public bool CanAddNewImages
        {
            get
            {
                // True when some call targets a nested chain that itself can add images, or is an
                // input call targeting a PluginDef with MultiInputDumps set. Calls without a
                // target never count.
                return Calls.Any(c => c.Target != null && (c.Target is ChainDef ? ((ChainDef)c.Target).CanAddNewImages : (c.Target is PluginDef && ((PluginDef) c.Target).MultiInputDumps && c.IsInputCall)));
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public IEnumerable<Guid> UsingIds
        {
            get
            {
                // Reads TargetId rather than Target, so a call whose Target is unset still
                // contributes the id it holds.
                return (from c in Calls select c.TargetId).Distinct();
            }
        }

        public IEnumerable<Guid> RecursivlyUsingIds
        {
            get
            {
                // Includes the direct target ids plus every id used inside nested chains, each
                // once.
                return InternalRecrusivlyUsingIds.Distinct();
            }
        }

        private IEnumerable<Guid> InternalRecrusivlyUsingIds
        {
            get
            {
                foreach (var call in Calls)
                {
                    // Calls without a target are skipped here, unlike in UsingIds.
                    if(!call.TargetMissing)
                    {
                        yield return call.Target.Id;
                        if (call.Target.IsChain)
                        {
                            foreach (var id in ((ChainDef)call.Target).RecursivlyUsingIds)
                            {
                                yield return id;
                            }
                        }
                    }
                }
            }
        }

        public void Update(ChainDef newChain)
        {
            // Name and Description raise their notifications through their setters; the remaining
            // properties are raised explicitly below.
            Name = newChain.Name;
            Description = newChain.Description;
            // Collections are taken by reference, so after Update this chain and newChain share
            // the same Calls, Optionals and OutParameters instances.
            Calls = newChain.Calls; 
            OnPropertyChanged("Calls");
            Contract = newChain.Contract;
            OnPropertyChanged("Contract");
            IsBuiltIn = newChain.IsBuiltIn;
            OnPropertyChanged("IsBuiltIn");
            IsNew = false;
            OnPropertyChanged("IsNew");
            Optionals = newChain.Optionals;
            OnPropertyChanged("Optionals");
            OutParameters = newChain.OutParameters;
            OnPropertyChanged("OutParameters");
        }

        public IEnumerable<ChainDef> GetUsingChains()
        {
            using (var context = new CatalogContext())
            {
                // ToList runs the query before the context is disposed at the end of the using
                // block.
                return context.ChainsUsing(this).ToList();
            }
        }

        public IEnumerable<Device> GetUsingDevices()
        {
            using (var context = new CatalogContext())
            {
                return context.DevicesUsingChain(this);
            }
        }

        public static ChainDef EmptyChain
        {
            get
            {
                // Builds a new instance on every read, each with a fresh Id, so two reads are not
                // equal. The name comes from the "GlobalEmpty" resource string.
                return new ChainDef(ResourceService.GetString("GlobalEmpty"))
                {
                    IsBuiltIn = true
                };
            }
        }

        public IEnumerable<PluginDef> UsedPlugins
        {
            get
            {
                // Depth-first: plugins of a nested chain appear at that call's position. Null
                // targets are skipped, and a repeated plugin is yielded each time it occurs.
                foreach (var el in Calls.Select(c => c.Target))
                {
                    if (el is PluginDef)
                    {
                        yield return (PluginDef)el;
                    }
                    else if (el != null)
                    {
                        // Any non-null target that is not a PluginDef is cast to ChainDef.
                        var cdef = (ChainDef)el;
                        foreach (var plugin in cdef.UsedPlugins)
                        {
                            yield return plugin;
                        }
                    }
                }
            }
        }

        public void RemoveFromReferences()
        {
            var usingChains = GetUsingChains();
            foreach (var usingChain in usingChains)
            {
                // Calls are matched by TargetId. ToList copies the matches, so removing from Calls
                // does not change the sequence being iterated.
                var chains = usingChain.Calls.Where(c => c.TargetId == Id).ToList();
                foreach (var chain in chains)
                {
                    usingChain.Calls.Remove(chain);
                }
                // Each modified using chain is saved with its own UserCatalogContext before this
                // chain itself is saved.
                new UserCatalogContext().SaveChain(usingChain);
            }
            var context = new UserCatalogContext();
            context.SaveChain(this);
        }
    }
}
