/*
 * One step of a chain: a target element (a plugin or a nested chain), its stored TargetId, and a
 * parameter list kept in line with the target's input contract. Assigning Target records its Id
 * and reconciles Parameters. Reconciling adds a ConstParam for each new input and drops parameters
 * whose names the contract no longer has, while parameters that remain keep their values.
 * Reconciliation can only narrow IsInputCall, following CanBeInputCall.
 */
#region Using

using Logic.ChainPlugins;
using System;
using System.Collections.Generic;
using System.Linq;
using Services.Db;
using Utils.Collections;
using System.ComponentModel;
#endregion

namespace Logic.Chains
{
    public class ChainCallDef 
    {
        private IChainElement _target;
        private Guid _targetId;

        /// <summary>
        /// Builds new ConstParams, one per contract input, each prefilled with the input's Default
        /// when that is non-null. A null Default leaves ConstParam's own initial value.
        /// </summary>
        private static IParam[] GetParamsFromContract(IChainElement target)
        {
            var res = new List<IParam>();
            foreach (var p in target.Contract.Input)
            {
                var param = new ConstParam(p.Name, p.Type);
                if (p.Default != null)
                {
                    param.Value = p.Default;
                }
                res.Add(param);
            }

            return res.ToArray();
        }

        public ChainCallDef(IChainElement target)
        {
            Id = Guid.NewGuid();
            Parameters = new ObservableList<IParam>();
            // Parameters must exist before Target is set, because the setter reconciles them.
            // IsInputCall is set first, so that reconcile narrows it: a new call starts as an
            // input call only when its target can be one. A call without a target stays one.
            IsInputCall = true;
            Target = target;
        }

        /// <summary>
        /// The chained constructor runs first with a new Guid, then Id is overwritten with the
        /// given one.
        /// </summary>
        public ChainCallDef(Guid id, IChainElement target)
            : this(target)
        {
            Id = id;
        }


        #region Implementation of IDBItem
        public Guid Id { get; private set; }
        #endregion
        public Guid TargetId
        {
            get
            {
                return _targetId;
            }
            set
            {
                _targetId = value;
            }
        }

        public IChainElement Target
        {
            get { return _target; }
            set {
                _target = value;
                // Assigning null clears the target but leaves the last TargetId and Parameters
                // unchanged.
                if (value == null)
                    return;
                TargetId = value.Id;
                ApplyDefaultsAndVerifyParameters();
            }

        }

        public bool IsDebug
        {
            get;
            set;
        }
        public ObservableList<IParam> Parameters { get; private set; }

        public void ApplyDefaultsAndVerifyParameters()
        {
            if (TargetMissing)
            {
                return;
            }

            // Parameters named "Obsolete" are left out of both sides, so they are never removed or
            // added here. ToDictionary throws ArgumentException if two remaining parameters share
            // a name.
            var newParamDict = GetParamsFromContract(Target).Where(p => p.Name != "Obsolete").ToDictionary(i => i.Name);
            var oldParamDict = Parameters.Where(p => p.Name != "Obsolete").ToDictionary(i => i.Name);
            // Example: with Parameters A, B and contract inputs B, C, A is removed, B keeps its
            // current value and C is appended, giving B, C.
            foreach (var oldParam in oldParamDict)
            {
                if (!newParamDict.ContainsKey(oldParam.Key))
                {
                    Parameters.Remove(oldParam.Value);
                }
            }

            foreach (var newParam in newParamDict)
            {
                if (!oldParamDict.ContainsKey(newParam.Key))
                {
                    Parameters.Add(newParam.Value);
                }
            }

            // Only narrows: a call already marked false stays false, even if the new target could
            // be an input call.
            if (IsInputCall)
            {
                IsInputCall = CanBeInputCall;
            }
        }

        public String Description { get; set; }

        public bool TargetMissing
        {
            get
            {
                return Target == null;
            }
        }

        public bool IsInputCall { get; set; }

        public bool CanBeInputCall
        {
            get
            {
                if (TargetMissing)
                    return false;

                if (Target is ChainDef)
                    return false;

                // A target that is neither missing nor a ChainDef is cast to PluginDef. Any other
                // IChainElement type throws InvalidCastException here.
                var plugin = (PluginDef)Target;
                if (plugin.MultiInputDumps)
                {
                    return true;
                }

                // True when at least one contract input is marked as a dump name.
                return plugin.Contract.Input.Any(i => i.IsDumpName);
            }
        }
    }
}
