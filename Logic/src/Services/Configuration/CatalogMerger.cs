/*
 * Copies user-defined plugins, chains and decoding methods from a read-only source catalog into a
 * user catalog, rebuilding each one as a new entity tied to the target's own objects. Merge reads
 * all three kinds from the source, then adds plugins, then chains, then decoding methods. Each
 * later kind finds its references by looking up what the earlier steps already saved in the
 * target. Chains are added recursively, with their user-defined sub-chains first, and a set of
 * merged chain names shared across the whole run keeps any chain from being added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Physical.Chains.Domain;
using Services.Application;
using Services.IsolatedStorage;
using Services.Logger;
using Services.Trace;

namespace Logic.Services.Configuration
{
    public class CatalogMerger
    {
        private readonly UserCatalogContext _target;
        private readonly ReadOnlyCatalogContext _source;
        /// <summary>
        /// Names of chains already handled while this merger lives; AddChain records a name before
        /// it builds the chain, so a chain reached both as a sub-chain and as a top-level entry is
        /// saved once.
        /// </summary>
        private readonly HashSet<string> _mergedChainNames = new HashSet<string>();

        public CatalogMerger(UserCatalogContext target, ReadOnlyCatalogContext source)
        {
            _target = target;
            _source = source;
        }

        public void Merge()
        {
            IEnumerable<UserDefinedDecodingMethodDefinition> decodingMethods;
            IEnumerable<UserDefinedChainDefinition> chains;
            IEnumerable<UserDefinedPluginDefinition> plugins;
            try
            {
                // ToList forces each query to run inside the try, so any failure while reading the
                // source ends the merge before anything is written to the target.
                decodingMethods = _source.ChainRepositoyService.GetAllEntities<UserDefinedDecodingMethodDefinition>().ToList();
                chains = _source.ChainRepositoyService.GetAllEntities<UserDefinedChainDefinition>().ToList();
                plugins = _source.ChainRepositoyService.GetAllEntities<UserDefinedPluginDefinition>().ToList();
            }
            catch (Exception)
            {
                //there is nothing there so there is nothing to merge
                return;
            }
            // Order matters: chains look up plugins by name in the target and decoding methods
            // look up chains there, so plugins must be saved first and chains before decoding
            // methods.
            foreach (UserDefinedPluginDefinition plugin in plugins)
            {
                AddPlugin(plugin);
            }
            foreach (UserDefinedChainDefinition chain in chains)
            {
                AddChain(chain);
            }
            foreach (var decodingMethod in decodingMethods)
            {
                AddDecodingMethodDefinition(decodingMethod);
            }
        }

        /// <summary>
        /// Builds a fresh decoding method from the given definition, pointing its extraction
        /// method, chains and devices at the target catalog's entities. No AddEntity call is made
        /// for it here; instead it is attached to every matching target device, and each of those
        /// devices is then updated.
        /// </summary>
        public void AddDecodingMethodDefinition(DecodingMethodDefinition decodingMethodDefinition)
        {
            var decodingMethodToSave = new UserDefinedDecodingMethodDefinition()
                                           {
                                               ExtractionMethod = _target.ChainRepositoryDataManager.GetExtractionMethodDefinitions().FirstOrDefault(c=>c.Id == decodingMethodDefinition.ExtractionMethod.Id),
                                               ExtractionType = decodingMethodDefinition.ExtractionType,
                                               Name = decodingMethodDefinition.Name,
                                           };
            foreach (var connector in decodingMethodDefinition.Chains.Select(c=>c.ChainDefinition))
            {
                // Merged user-defined chains are new entities whose Id is not copied (see
                // AddChain), so they can only be found by name; other chains are looked up by
                // their Id.
                if (connector is UserDefinedChainDefinition)
                {
                    decodingMethodToSave.AddChain(_target.ChainRepositoryDataManager.GetChainByName(connector.Name), false);
                }
                else
                {
                    decodingMethodToSave.AddChain(_target.ChainRepositoryDataManager.GetChain(connector.Id), false);
                }
            }
            IList<DeviceDefinition> devices = _target.ChainRepositoryDataManager.GetDevices();
            foreach (var connectorsOfDevice in decodingMethodDefinition.Devices.Select(c=>c.DeviceDefinition))
            {
                // First throws InvalidOperationException when the target has no device with this
                // Id.
                var deviceDef = devices.First(c => c.Id == connectorsOfDevice.Id);
                deviceDef.AddDecodingMethod(decodingMethodToSave);
                _target.ChainRepositoryDataManager.UpdateEntity(deviceDef);
            }
        }

        /// <summary>
        /// Rebuilds a user-defined chain in the target with the same name and description,
        /// recreating each call against target entities, then saves it. A sub-chain that is itself
        /// user-defined is merged first so that the following GetChainByName finds it; any other
        /// sub-chain is looked up by name directly.
        /// </summary>
        private void AddChain(UserDefinedChainDefinition userDefinedChainDefinition)
        {
            // HashSet.Add returns false for a name seen before: if chain "X" is a sub-chain of "Y"
            // and is also listed on its own, whichever comes first saves it and the later call
            // returns here.
            if (!_mergedChainNames.Add(userDefinedChainDefinition.Name))
            {
                return;
            }
            var chainToSave = new UserDefinedChainDefinition()
            {
                Description = userDefinedChainDefinition.Description,
                Name = userDefinedChainDefinition.Name,
            };
            foreach(var call in userDefinedChainDefinition.Calls)
            {
                if (call is ChainComponentOfTypeChainDefinition)
                {
                    var chainComponentOfTypeChainDefinition = call as ChainComponentOfTypeChainDefinition;
                    if (chainComponentOfTypeChainDefinition.ChainDefinition is UserDefinedChainDefinition)
                    {
                        AddChain(chainComponentOfTypeChainDefinition.ChainDefinition as UserDefinedChainDefinition);
                        chainToSave.AddSubChainToChain(_target.ChainRepositoryDataManager.GetChainByName(chainComponentOfTypeChainDefinition.ChainDefinition.Name));
                    }
                    else
                    {
                        chainToSave.AddSubChainToChain(_target.ChainRepositoryDataManager.GetChainByName(chainComponentOfTypeChainDefinition.ChainDefinition.Name));    
                    }
                }
                else if (call is ChainComponentOfTypePluginDefinition)
                {
                    var chainComponentOfTypePluginDefinition = call as ChainComponentOfTypePluginDefinition;
                    var pluginDef = chainComponentOfTypePluginDefinition.PluginDefinition;
                    // The plugin is matched by name against the target, which Merge has already
                    // filled with the source's user-defined plugins; parameters are copied with
                    // CopyEntity and attached to the call that AddPluginToChain returns.
                    var addedPluginToChain = chainToSave.AddPluginToChain(_target.ChainRepositoryDataManager.GetPlugins().FirstOrDefault(c => c.Name == pluginDef.Name));
                    foreach (var parameter in chainComponentOfTypePluginDefinition.Parameters)
                    {
                        var parameterToAdd = parameter.CopyEntity();
                        addedPluginToChain.AddParameter(parameterToAdd);
                    }
                }
            }
            _target.ChainRepositoryDataManager.AddEntity(chainToSave);
        }

        /// <summary>
        /// Creates a new plugin entity with the source's scalar fields and parameters, and maps its
        /// applications and phone features to the target's supported definitions by Id; an Id
        /// missing from the target yields null from FirstOrDefault, and that null is passed on.
        /// </summary>
        private void AddPlugin(UserDefinedPluginDefinition userDefinedPluginDefinition)
        {
            UserDefinedPluginDefinition pluginToSave = new UserDefinedPluginDefinition();
            foreach (var application in userDefinedPluginDefinition.Applications)
            {
                pluginToSave.AddApplication(_target.ChainRepositoryDataManager.GetSupportedApplicationDefinitions().FirstOrDefault(c => c.Id == application.Id), 0);
            }
            pluginToSave.Author = userDefinedPluginDefinition.Author;
            pluginToSave.Description = userDefinedPluginDefinition.Description;
            pluginToSave.Hash = userDefinedPluginDefinition.Hash;
            pluginToSave.IsMultiInputDumps = userDefinedPluginDefinition.IsMultiInputDumps;
            pluginToSave.Name = userDefinedPluginDefinition.Name;
            pluginToSave.PackagePath = userDefinedPluginDefinition.PackagePath;
            foreach (var param in userDefinedPluginDefinition.Parameters)
            {
                AddParameter(pluginToSave, param);
            }
            foreach (var phoneFeature in userDefinedPluginDefinition.PhoneFeatures)
            {
                pluginToSave.AddPhoneFeature(_target.ChainRepositoryDataManager.GetSupportedPhoneFeatureDefinitions().FirstOrDefault(c => c.Id == phoneFeature.Id), 0);
            }
            pluginToSave.ScriptPath = userDefinedPluginDefinition.ScriptPath;
            pluginToSave.Version = userDefinedPluginDefinition.Version;
            _target.ChainRepositoryDataManager.AddEntity(pluginToSave);
        }

        /// <summary>
        /// Wraps a copy of the parameter's fields in a new ParameterForPluginDefinition, so the
        /// saved plugin holds its own parameter entities rather than the source's.
        /// </summary>
        private void AddParameter(UserDefinedPluginDefinition pluginToSave, ParameterDefinition parameter)
        {
            var parameterForPuginDef = new ParameterForPluginDefinition();
            CopyParameterDefinition(parameter, parameterForPuginDef);
            pluginToSave.AddParameter(parameterForPuginDef);
        }

        private void CopyParameterDefinition(ParameterDefinition source, ParameterDefinition target)
        {
            target.Description = source.Description;
            target.IsNullable = source.IsNullable;
            target.IsOptional = source.IsOptional;
            target.Name = source.Name;
            target.Type = source.Type;
            target.Value = source.Value;
        }
    }
}
