using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;
using Zalvetor.Common.Services.Infrastructure;
using System.IO;
using Logic.Chains;
using Logic.ChainPlugins;
using Utils;
using Services.Trace;

namespace Logic.Services.Configuration
{
    /// <summary>
    /// This class provides the 'context' to interact with the model 
    /// </summary>
    public class CatalogContext : IDisposable
    {
        /// <summary>
        /// Resolved from ServiceManager when the context is created; every read and write in this
        /// class goes through this one data manager.
        /// </summary>
        protected ChainRepositoryService _chainRepositoryDataManager = ServiceManager.Get<ChainRepositoryService>();
        /// <summary>
        /// Keyed by the exact runtime type of a stored plugin record. CreatePlugin looks entries up
        /// with GetType(), so a record subtype not listed here makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, PluginCreator> _pluginCreatorDictionary;
        private string _unknownDeviceListPath = "";
        /// <summary>
        /// Turns one stored plugin record into its editable counterpart. Only the subtype-specific
        /// fields are set here; CreatePlugin fills in the shared fields afterwards.
        /// </summary>
        private delegate PluginDef PluginCreator(PluginDefinition type);
        /// <summary>
        /// CTOR
        /// </summary>        
        public CatalogContext()
        {
            _pluginCreatorDictionary = new Dictionary<Type, PluginCreator>
                                           {
                                               {typeof(NativePluginDefinition), CreateNativePlugin},
                                               {typeof(ScriptPluginDefinition), CreateScriptPlugin},
                                               {typeof(ProjectPluginDefinition), CreateProjectPlugin},
                                               {typeof(UserDefinedPluginDefinition), CreateUserPlugin},
                                               {typeof(TestDefinedPluginDefinition), CreateTestPlugin}
                                           };
            // Decoding methods are cached once here. CreateDeviceDefinition finds default methods
            // by name in this cache and reloads it after adding new ones.
            _decodingMethods = _chainRepositoryDataManager.GetDecodingMethods();
        }

        /// <summary>
        /// Get all the Devices in the system.
        /// </summary>
        /// <returns>All the Devices in the system.</returns>
        public IEnumerable<Device> GetDevices()
        {
            // The query is deferred, so each enumeration of the result builds new Device objects
            // from the records.
            return _chainRepositoryDataManager.GetDevices().Select(CreateDevice);
        }

        /// <summary>
        /// Get a device by its name
        /// </summary>
        /// <param name="name">The Name of the Device</param>
        /// <returns>A device if found; otherwise, null</returns>
        public virtual Device GetDeviceByName(string name)
        {
            DeviceDefinition dalDevice = _chainRepositoryDataManager.GetDeviceByName(name);
            // CreateDevice turns a null record into null, which is how a missing name gives the
            // documented null result.
            return CreateDevice(dalDevice);
        }

        /// <summary>
        /// Gets all the chains for a specific device. 
        /// </summary>
        /// <param name="name">The name of the device</param>
        /// <returns>All the chains for a specific device; empty when no device has this name</returns>
        public virtual IEnumerable<ChainDef> GetChainsByDeviceName(string name)
        {
            DeviceDefinition dalDevice = _chainRepositoryDataManager.GetDeviceByName(name);
            return dalDevice == null ? new List<ChainDef>() : CreateDevice(dalDevice).Chains;
        }

        /// <summary>
        /// Get all the plugins from the model
        /// </summary>
        /// <returns>All the plugins</returns>
        public virtual IEnumerable<PluginDef> GetPlugins()
        {
            var plugs = _chainRepositoryDataManager.GetPlugins().Select(CreatePlugin);
            // Sorted by Name after conversion, using the default string ordering.
            return plugs.OrderBy(p => p.Name);
        }

        /// <summary>
        /// Get all the chains in the system model
        /// </summary>
        /// <returns>All the chains in the system model</returns>
        public virtual IEnumerable<ChainDef> GetChains()
        {
            IEnumerable<ChainDef> chns = _chainRepositoryDataManager.GetChains().Select(CreateChain);
            return chns.OrderBy(p => p.Name);
        }

        /// <summary>
        /// Get selected plugins from the system model
        /// </summary>
        /// <param name="names">A collection of plugin names</param>
        /// <returns>The plugins by their names</returns>
        public virtual IEnumerable<PluginDef> GetPlugins(IEnumerable<string> names)
        {
            // Stored plugins whose name is not in names are skipped. A name listed twice still
            // yields one plugin, and names that match nothing are dropped without error.
            IEnumerable<PluginDef> plugins = _chainRepositoryDataManager.GetPlugins().Where(c => names.Contains(c.Name)).Select(CreatePlugin);
            return plugins.OrderBy(p => p.Name);
        }

        /// <summary>
        /// Keeps only devices where at least one decoding method has at least one chain, ordered by
        /// FullName.
        /// </summary>
        public virtual IEnumerable<Device> GetDevicesWithChains()
        {
            return _chainRepositoryDataManager.GetDevices().Where(c => c.DecodingMethods.FirstOrDefault(d => d.DecodingMethodDefinition.Chains.FirstOrDefault() != null) != null).Select(CreateDevice).OrderBy(e => e.FullName);
        }

        /// <summary>
        /// Check if the chain name is already taken
        /// </summary>
        /// <param name="chain">Check the name of this chain</param>
        /// <returns>True if the name is taken; false otherwise.</returns>
        public virtual bool IsChainNameTaken(ChainDef chain)
        {
            return IsChainNameTaken(chain.Name);
        }

        /// <summary>
        /// Check if a chain name is already taken
        /// </summary>
        /// <param name="name">The name of the chain</param>
        /// <returns>True if the name is taken; false otherwise.</returns>
        public virtual bool IsChainNameTaken(string name)
        {
            // Exact, case-sensitive name match. Save, delete and reload all use this same name
            // rule to decide which stored record an object refers to.
            return _chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == name) != null;
        }

        /// <summary>
        /// Get all the devices that are using a specific chain
        /// </summary>
        /// <param name="chain">The chain</param>
        /// <returns>All the devices that are using a specific chain</returns>
        public virtual IEnumerable<Device> DevicesUsingChain(ChainDef chain)
        {
            ChainDefinition config = _chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == chain.Name);

            // Returns null rather than an empty sequence when no stored chain has this name, so
            // callers must check for null.
            if (config == null)
                return null;

            return _chainRepositoryDataManager.DevicesUsingChain(config).Select(CreateDevice);

        }

        /// <summary>
        /// Gets all chains that include the given element
        /// </summary>
        /// <param name="element">The element (plugin or chain)</param>
        /// <returns>All chains that include the given element</returns>
        public virtual IEnumerable<ChainDef> ChainsUsing(IChainElement element)
        {
            // Dispatch is on the runtime type of element. An element that is neither PluginDef nor
            // ChainDef, or whose name is not stored, gives null.
            if (element is PluginDef)
            {
                PluginDefinition plugin = _chainRepositoryDataManager.GetPlugins().FirstOrDefault(c => c.Name == element.Name);

                if (plugin != null)
                    return _chainRepositoryDataManager.GetChainsUsingPlugin(plugin).Select(CreateChain);
            }
            else if (element is ChainDef)
            {
                ChainDefinition chain = _chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == element.Name);

                if (chain != null)
                    return _chainRepositoryDataManager.GetChainsUsingChain(chain).Select(CreateChain);
            }

            return null;
        }

        public String GetDeviceFullName(string deviceName)
        {
            Device device = GetDeviceByName(deviceName);
            // Null when no device has this name.
            return device == null ? null : device.FullName;
        }

        /// <summary>
        /// Reload a chain
        /// </summary>
        /// <param name="cd">The reloaded chain</param>
        public void ReloadChain(ChainDef cd)
        {
            // Special case: built-in empty chain, just restore original
            if (cd == ChainDef.EmptyChain)
            {
                cd.Update(ChainDef.EmptyChain);
            }
            else
            {
                // CreateChain maps a null record to null, so a chain no longer stored leaves cd
                // unchanged.
                ChainDef newCd = CreateChain(_chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == cd.Name));
                if (newCd == null)
                    return;

                cd.Update(newCd);
            }
        }

        /// <summary>
        /// Saves a device to the system model
        /// </summary>
        /// <param name="device">The device to save.</param>
        public void SaveDevice(Device device)
        {
            bool isUpdate;
            // isUpdate is true when a device with the same name is already stored. In that case
            // the stored record is returned as is, because fields from device are copied only into
            // a new record.
            DeviceDefinition newDevice = CreateDeviceDefinition(device, out isUpdate);

            if (isUpdate)
            {
                _chainRepositoryDataManager.UpdateEntity(newDevice);
            }
            else
            {
                _chainRepositoryDataManager.AddDeviceDefinition(newDevice);
            }
        }

        /// <summary>
        /// Deletes a device from the the system model
        /// </summary>
        /// <param name="device">The device to delete</param>
        public void DeleteDevice(Device device)
        {
            bool temp;
            // Deletion acts on the stored record that matches the device name.
            DeviceDefinition newDevice = CreateDeviceDefinition(device, out temp);
            _chainRepositoryDataManager.DeleteEntity(newDevice);
        }
        /// <summary>
        /// Deletes a chain from the system model
        /// </summary>
        /// <param name="chain">The chain to delete</param>
        public void DeleteChain(ChainDef chain)
        {
            bool temp;
            // Deletion acts on the stored record that matches the chain name.
            ChainDefinition newChain = CreateChainDefinition(chain, out temp);
            _chainRepositoryDataManager.DeleteEntity(newChain);
        }

        /// <summary>
        /// Deletes a plugin and all assoociated objects from the system model
        /// </summary>
        /// <param name="pluginDef">The plugin to delete</param>
        public void DeletePlugin(PluginDef pluginDef)
        {
            bool temp;
            // Deletion acts on the stored record that matches the plugin name.
            PluginDefinition newPlugin = CreatePluginDefinition(pluginDef, out temp);
            _chainRepositoryDataManager.DeleteEntity(newPlugin);
        }

        public virtual IEnumerable<ChainDef> GetChainsByVendor(string vendor)
        {
            // One ChainDef is built for every chain connection of every decoding method on every
            // device with this exact vendor. A chain used by several devices or methods appears
            // several times. The query is deferred.
            var t= _chainRepositoryDataManager.GetDevices().Where(c => c.Vendor == vendor)
                .SelectMany(d =>
                            d.DecodingMethods.SelectMany(e => e.DecodingMethodDefinition.Chains, (e, f) => CreateChain(f.ChainDefinition)));
            return t;
        }

        /// <summary>
        /// Get the metadata of the database
        /// </summary>
        public CatalogMetaData MetaData
        {
            get
            {
                try
                {
                    CatalogMetaData result = new CatalogMetaData();
                    // Only the first metadata record is read. With no record, LastUsed and Version
                    // keep the CatalogMetaData defaults.
                    var value = _chainRepositoryDataManager.GetMetaDataDefinitions().FirstOrDefault();
                    if (value != null)
                    {
                        result.LastUsed = value.LastUsed;
                        // new Version throws for a malformed string. That exception, like any
                        // other here, is traced and logged, and the getter returns null.
                        result.Version = new Version(value.Version);
                    }

                    return result;
                }
                catch (Exception e)
                {
                    TraceService.Trace(TraceLevel.Error, "Failed to load the metadata: {0}", e.Message);
                    global::Services.Logger.ServiceLog.Error(e);
                    return null;
                }
            }

            set
            {
                try
                {
                    bool update = true;
                    // Only the first metadata record is updated; one is added when none exists.
                    var metaData = _chainRepositoryDataManager.GetMetaDataDefinitions().FirstOrDefault();
                    if (metaData == null)
                    {
                        update = false;
                        metaData = new MetaDataDefinition();
                    }

                    // LastUsed is always stamped with the local current time, and value.LastUsed
                    // is ignored; only Version is taken from value. A null value throws inside the
                    // try, is traced as Critical, and nothing is saved.
                    metaData.LastUsed = DateTime.Now;
                    metaData.Version = value.Version.ToString();

                    if (update)
                        _chainRepositoryDataManager.UpdateEntity(metaData);
                    else
                        _chainRepositoryDataManager.AddEntity(metaData);
                }
                catch (Exception e)
                {
                    TraceService.Trace(TraceLevel.Critical, "Failed to save the metadata: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Load the chains and add to a device
        /// </summary>
        /// <param name="device">The device for which the chains are loaded</param>
        public void LoadChainsForDevice(Device device)
        {
            // Appends to the device's current chain list without clearing it or skipping chains
            // already present.
            device.Chains.AddRange(GetChainsByDeviceName(device.Name));
        }

        /// <summary>
        /// Save a chain
        /// </summary>
        /// <param name="chainDef">The chain to save</param>
        public void SaveChain(ChainDef chainDef)
        {
            bool isUpdate;
            // For a chain name already stored, the stored record is returned without applying
            // chainDef's description or calls.
            ChainDefinition newCD = CreateChainDefinition(chainDef, out isUpdate);

            if (isUpdate)
            {
                _chainRepositoryDataManager.UpdateEntity(newCD);
            }
            else
            {
                _chainRepositoryDataManager.AddChainDefinition(newCD);
            }
        }

        /// <summary>
        /// Saves a plugin to the system model
        /// </summary>
        /// <param name="plugin">The plugin to save.</param>
        public void SavePlugin(PluginDef plugin)
        {
            bool isUpdate;
            PluginDefinition newPlugin = CreatePluginDefinition(plugin, out isUpdate);
            // Unlike devices and chains, an existing plugin record has the edited fields copied
            // onto it before the update.
            if (isUpdate)
            {
                _chainRepositoryDataManager.UpdateEntity(newPlugin);
            }
            else
            {
                _chainRepositoryDataManager.AddPluginDefinition(newPlugin);
            }
        }

        /// <summary>
        /// Create an instance of chain definition based on the UI chain definition
        /// </summary>
        /// <param name="chainDef">The UI chain definition</param>
        /// <param name="isUpdateRequired">Indicate if its an update to the system model or a new entry</param>
        /// <returns>An instance of chain defintion</returns>
        internal ChainDefinition CreateChainDefinition(ChainDef chainDef, out bool isUpdateRequired)
        {
            // The outcome depends only on whether a stored chain has chainDef's name. A match
            // returns that record untouched with isUpdateRequired left true.
            isUpdateRequired = true;
            ChainDefinition chainDefinition = _chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == chainDef.Name);

            if (chainDefinition == null)
            {
                // IsBuiltIn decides which record subtype a new chain gets.
                if (chainDef.IsBuiltIn)
                    chainDefinition = new ZalvetorChainDefinition();
                else
                    chainDefinition = new UserDefinedChainDefinition();

                isUpdateRequired = false;
                // The new record is added and named before its calls are walked. A nested call
                // that names this chain therefore finds this record by name instead of building it
                // again.
                _chainRepositoryDataManager.GetChains().Add(chainDefinition);
                chainDefinition.Name = chainDef.Name;
                chainDefinition.Description = chainDef.Description;
                foreach (ChainCallDef callDef in chainDef.Calls)
                {

                    //1.  Process inner chain call
                    ChainDef innerChain = callDef.Target as ChainDef;
                    if (innerChain != null)
                    {
                        //Save the inner chain first
                        SaveChain(innerChain);

                        //Get the inner chain from the data
                        var chain = _chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == innerChain.Name);

                        // Records are compared by reference, so the same sub-chain called twice in
                        // one chain is attached only once.
                        if (chainDefinition.Calls.FirstOrDefault(d => d is ChainComponentOfTypeChainDefinition && (d as ChainComponentOfTypeChainDefinition).ChainDefinition == chain) == null)
                        {
                            chainDefinition.AddSubChainToChain(chain, callDef.Description, callDef.IsDebug);
                        }
                    }
                    else
                    {
                        bool isUpdatePlugin;
                        // The plugin record is resolved by name. A plugin that is not stored gets
                        // a new record built from the editable plugin.
                        PluginDefinition plugin = CreatePluginDefinition(callDef.Target as PluginDef, out isUpdatePlugin);

                        // A chain holds at most one component per plugin record. A second call to
                        // the same plugin reuses the first component, so its description is not
                        // kept.
                        ChainComponentOfTypePluginDefinition chainComp =
                            chainDefinition.Calls.Where(c => c is ChainComponentOfTypePluginDefinition).FirstOrDefault(d => (d as ChainComponentOfTypePluginDefinition).PluginDefinition == plugin) as
                            ChainComponentOfTypePluginDefinition;

                        if (chainComp == null)
                        {
                            chainComp = chainDefinition.AddPluginToChain(plugin, callDef.Description);
                        }

                        // When one plugin is called several times, the last call's IsInputCall
                        // wins.
                        chainComp.IsInputCall = callDef.IsInputCall;
                        //process parameters
                        foreach (var paramDef in callDef.Parameters)
                        {
                            // Only ConstParam values are accepted. Any other parameter throws
                            // InvalidCastException, and calls processed before it stay attached to
                            // the record.
                            if (paramDef is ConstParam)
                            {
                                var constParam = paramDef as ConstParam;
                                // The constant is wrapped in a ParamDef so InitParamDef can write
                                // it. A null Value is stored as an empty string.
                                var inputParam = new ParamDef()
                                {
                                    Name = constParam.Name,
                                    Default = constParam.Value,
                                    Description = constParam.Description,
                                    Type = constParam.Type
                                };
                                // A constant is applied only when the component already has a
                                // parameter with that name. Constants with other names are dropped
                                // without error.
                                var messageInput =
                                    chainComp.Parameters.FirstOrDefault(c => c.Name == constParam.Name);

                                if (messageInput != null)
                                {
                                    InitParamDef(inputParam, messageInput);
                                    chainComp.AddParameter(messageInput);
                                }
                            }
                            else
                            {
                                throw new InvalidCastException("Paramter is not of type const");
                            }
                        }
                    }
                }
            }
            return chainDefinition;
        }

        /// <summary>
        /// Create an instance of plugin definition based on the UI plugin definition
        /// </summary>
        /// <param name="pluginDef">The UI plugin definition</param>
        /// <param name="isUpdateRequired">Indicate if its an update to the system model or a new entry</param>
        /// <returns>An instance of plugin defintion</returns>
        public PluginDefinition CreatePluginDefinition(PluginDef pluginDef, out bool isUpdateRequired)
        {
            // A null pluginDef gives null, with isUpdateRequired left true. Otherwise pluginDef
            // must be one of the four subtypes handled below, because the shared fields are copied
            // right after.
            isUpdateRequired = true;
            PluginDefinition pluginDefinition = null;
            if (pluginDef != null)
            {
                pluginDefinition =_chainRepositoryDataManager.GetPlugins().FirstOrDefault(c => c.Name == pluginDef.Name);

                if (pluginDefinition == null)
                {
                    isUpdateRequired = false;
                    if (pluginDef is NativePluginDef)
                    {
                        pluginDefinition = new NativePluginDefinition()
                                               {AssemblyName = (pluginDef as NativePluginDef).AssemblyName};
                    }
                    else if (pluginDef is UserPluginDef)
                    {
                        var def = (pluginDef as UserPluginDef);
                        // IsTestPlugin picks the record subtype. CreateTestPlugin sets the flag
                        // back to true when reading, so it survives a save and load.
                        if (def.IsTestPlugin)
                        {
                            pluginDefinition = new TestDefinedPluginDefinition
                                                   {Hash = def.Hash, PackagePath = def.PackagePath, ScriptPath = def.ScriptPath };
                        }
                        else
                        {
                            pluginDefinition = new UserDefinedPluginDefinition() { Hash = def.Hash, PackagePath = def.PackagePath, ScriptPath = def.ScriptPath };
                        }
                    }
                    else if (pluginDef is ProjectPluginDef)
                    {
                        ProjectPluginDef def = (pluginDef as ProjectPluginDef);
                        pluginDefinition = new ProjectPluginDefinition()
                                               {CodePath = def.CodePath, ScriptPath = def.ScriptPath};
                    }
                    else if (pluginDef is ScriptPluginDef)
                    {
                        ScriptPluginDef def = (pluginDef as ScriptPluginDef);
                        pluginDefinition = new ScriptPluginDefinition()
                                               {ScriptPath = def.ScriptPath};
                    }

                    _chainRepositoryDataManager.GetPlugins().Add(pluginDefinition);
                }

                // These fields are copied for both new and existing records, so saving an existing
                // plugin stores the edits.
                pluginDefinition.Author = pluginDef.Author;
                pluginDefinition.Description = pluginDef.Description;
                pluginDefinition.IsMultiInputDumps = pluginDef.MultiInputDumps;
                pluginDefinition.Name = pluginDef.Name;
                pluginDefinition.Version = pluginDef.Version;
                // Parameters are matched by name. An existing one is updated in place and a
                // missing one is added. Stored parameters absent from Contract.Input are never
                // removed.
                foreach (IParamDef msg in pluginDef.Contract.Input)
                {
                    string name = msg.Name;
                    ParameterForPluginDefinition parameterDefinition =
                        CreateParameterDefinition(msg as ParamDef,
                                                  pluginDefinition.Parameters.FirstOrDefault(
                                                      c => c.Name == name));
                    // Keeps an updated existing parameter from being added a second time.
                    if (pluginDefinition.Parameters.FirstOrDefault(c => c.Name == parameterDefinition.Name) == null)
                    {
                        pluginDefinition.AddParameter(parameterDefinition);
                    }
                }

                // Actions are only ever added. Features or applications already on the record stay
                // even when the actions string no longer names them.
                SetActions(pluginDefinition, pluginDef);
            }

            return pluginDefinition;
        }

        /// <summary>
        /// Null in gives null out. Chains from all decoding methods go into one flat list, and each
        /// method with a selected chain reassigns DefaultChain, so the last such method wins.
        /// Example: method A has chains X and Y with Y selected, method B has Z with Z selected;
        /// Chains is [X, Y, Z] and DefaultChain ends as Z.
        /// </summary>
        protected Device CreateDevice(DeviceDefinition deviceDefinition)
        {
            Device retVal = null;

            if (deviceDefinition != null)
            {
                retVal = new Device { Model = deviceDefinition.Model, Vendor = deviceDefinition.Vendor, Name = deviceDefinition.Name };

                foreach (var decodingMethodConnector in deviceDefinition.DecodingMethods)
                {
                    var chainConnectors = decodingMethodConnector.DecodingMethodDefinition.Chains.ToList();
                    foreach (ChainDefinition chainDefinition in chainConnectors.Select(c => c.ChainDefinition))
                    {
                        retVal.Chains.Add(CreateChain(chainDefinition));
                    }

                    if (retVal.Chains.Count > 0)
                    {
                        // Because the count is cumulative, this runs for every method after the
                        // first chain is found. A method whose SelectedChain names none of the
                        // chains collected so far keeps the DefaultChain it found.
                        retVal.DefaultChain = retVal.Chains.FirstOrDefault(delegate(ChainDef c)
                        {
                            return ((decodingMethodConnector.DecodingMethodDefinition != null) &&
                                    (decodingMethodConnector.DecodingMethodDefinition.SelectedChain != null)) &&
                                   (c.Name == decodingMethodConnector.DecodingMethodDefinition.SelectedChain.Name);
                        }) ?? retVal.DefaultChain;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Create an instance of device definition based on the UI device definition
        /// </summary>
        /// <param name="device">The UI device definition</param>
        /// <param name="isUpdateRequired">Indicate if its an update to the system model or a new entry</param>
        /// <returns>An instance of device defintion</returns>

        private DeviceDefinition CreateDeviceDefinition(Device device, out bool isUpdateRequired)
        {
            // Only a device whose name is not stored gets fields and decoding methods. A stored
            // name returns the existing record unchanged.
            isUpdateRequired = true;
            DeviceDefinition deviceDefinition = null;
            if (device != null)
            {
                deviceDefinition= _chainRepositoryDataManager.GetDevices().FirstOrDefault(c => c.Name == device.Name);

                if (deviceDefinition == null)
                {
                    deviceDefinition = new DeviceDefinition();
                    isUpdateRequired = false;
                    //add device to device list. If we dont do this, we will have an empty definition.
                    _chainRepositoryDataManager.GetDevices().Add(deviceDefinition);

                    deviceDefinition.Model = device.Model;
                    deviceDefinition.Name = device.Name;
                    deviceDefinition.Vendor = device.Vendor;
                    // Without a DefaultChain, the new device gets no decoding methods and none of
                    // its chains are attached.
                    if (device.DefaultChain != null && deviceDefinition.DecodingMethods.Count == 0)
                    {
                        // Method names derive from the default chain's name. For a chain named "G"
                        // they are "G - Legacy", "G - Physical", "G - FileSystem" and "G -
                        // Logical". They are found by name in the cache, so devices with the same
                        // default chain name share the same decoding method records.
                        string deviceDecodingMethodDefinitionName = device.DefaultChain.Name;
                        string physicalDeviceDecodingMethodDefinitionName =
                            string.Format("{0} - Physical", deviceDecodingMethodDefinitionName);
                        string fsDeviceDecodingMethodDefinitionName = string.Format("{0} - FileSystem", deviceDecodingMethodDefinitionName);
                        string logicalDeviceDecodingMethodDefinitionName = string.Format("{0} - Logical", deviceDecodingMethodDefinitionName);
                        string legacyDeviceDecodingMethodDefinitionName = string.Format("{0} - Legacy", deviceDecodingMethodDefinitionName);

                        // The legacy method is always attached. The others depend on set
                        // membership below. Each new method takes the first stored extraction
                        // method, or null if there is none.
                        DecodingMethodDefinition decodingMethodDefinition2 =
                            _decodingMethods.FirstOrDefault(c => c.Name == legacyDeviceDecodingMethodDefinitionName);
                        if (decodingMethodDefinition2 == null)
                        {
                            decodingMethodDefinition2 = new DecodingMethodDefinition
                                                            {
                                                                Name = legacyDeviceDecodingMethodDefinitionName,
                                                                // Legacy
                                                                ExtractionType = ExtractionTypeEnum.Legacy,
                                                                ExtractionMethod =
                                                                    _chainRepositoryDataManager.
                                                                    GetExtractionMethodDefinitions().FirstOrDefault()
                                                            };
                            _chainRepositoryDataManager.AddDecodingMethod(decodingMethodDefinition2);
                        }
                        deviceDefinition.AddDecodingMethod(decodingMethodDefinition2);
                        // Membership is tested on the upper-cased device name, so entries in these
                        // sets must be upper case; "abc" is tested as "ABC".
                        if (_physDevices.Contains(device.Name.ToUpper()))
                        {
                            DecodingMethodDefinition decodingMethodDefinition = _decodingMethods.FirstOrDefault(c => c.Name == physicalDeviceDecodingMethodDefinitionName);
                            if (decodingMethodDefinition == null)
                            {
                                decodingMethodDefinition = new DecodingMethodDefinition
                                                               {
                                                                   Name = physicalDeviceDecodingMethodDefinitionName,
                                                                   // Physical
                                                                   ExtractionType = ExtractionTypeEnum.Physical,
                                                                   ExtractionMethod =
                                                                       _chainRepositoryDataManager.
                                                                       GetExtractionMethodDefinitions().FirstOrDefault()
                                                               };
                                _chainRepositoryDataManager.AddDecodingMethod(decodingMethodDefinition);
                            }
                            deviceDefinition.AddDecodingMethod(decodingMethodDefinition);
                        }
                        if (_fsDevices.Contains(device.Name.ToUpper()))
                        {
                            DecodingMethodDefinition decodingMethodDefinition =
                                _decodingMethods.FirstOrDefault(c => c.Name == fsDeviceDecodingMethodDefinitionName);
                            if (decodingMethodDefinition == null)
                            {
                                decodingMethodDefinition = new DecodingMethodDefinition
                                                               {
                                                                   Name = fsDeviceDecodingMethodDefinitionName,
                                                                   ExtractionType = ExtractionTypeEnum.FileSystem,
                                                                   ExtractionMethod = _chainRepositoryDataManager.GetExtractionMethodDefinitions().FirstOrDefault()
                                                               };
                                _chainRepositoryDataManager.AddDecodingMethod(decodingMethodDefinition);

                            }
                            deviceDefinition.AddDecodingMethod(decodingMethodDefinition);
                        }
                        if (_logicalDevices.Contains(device.Name.ToUpper()))
                        {
                            DecodingMethodDefinition decodingMethodDefinition = _decodingMethods.FirstOrDefault(c => c.Name == logicalDeviceDecodingMethodDefinitionName);
                            if (decodingMethodDefinition == null)
                            {
                                decodingMethodDefinition = new DecodingMethodDefinition
                                                               {
                                                                   Name = logicalDeviceDecodingMethodDefinitionName,
                                                                   ExtractionType = ExtractionTypeEnum.Logical,
                                                                   ExtractionMethod =
                                                                       _chainRepositoryDataManager.
                                                                           GetExtractionMethodDefinitions().FirstOrDefault()
                                                               };
                                _chainRepositoryDataManager.AddDecodingMethod(decodingMethodDefinition);

                            }
                            deviceDefinition.AddDecodingMethod(decodingMethodDefinition);
                        }
                        // Devices in neither the file system nor the physical set are appended to
                        // the unknown-device list. Logical membership does not count here.
                        if(!_fsDevices.Contains(device.Name.ToUpper()) && !_physDevices.Contains(device.Name.ToUpper()))
                        {
                            UnknownDevice(device.Name);
                        }


                        // The cache is reloaded so later calls find the methods added above by
                        // name instead of creating them again.
                        _decodingMethods = _chainRepositoryDataManager.GetDecodingMethods();
                        string selectedChainName = string.Empty;
                        // Every chain of the device is attached to every decoding method of the
                        // new device.
                        foreach (DecodingMethodDefinition decodingMethodConnector in deviceDefinition.DecodingMethods.Select(c => c.DecodingMethodDefinition))
                        {
                            foreach (ChainDef chain in device.Chains)
                            {
                                ChainDef chainDef = chain;
                                ChainDefinition chainDefinition =
                                    _chainRepositoryDataManager.GetChains().FirstOrDefault(c => c.Name == chainDef.Name);
                                if (chainDefinition == null)
                                {
                                    bool temp;
                                    chainDefinition = CreateChainDefinition(chainDef, out temp);
                                    _chainRepositoryDataManager.GetChains().Add(chainDefinition);
                                }

                                // The Id check stops a chain already on a shared decoding method
                                // from being attached again.
                                if (decodingMethodConnector.Chains.Select(c => c.ChainDefinition).FirstOrDefault(c => c.Id == chainDefinition.Id) == null)
                                {
                                    decodingMethodConnector.AddChain(chainDefinition);
                                }
                                _chainRepositoryDataManager.UpdateEntity(decodingMethodConnector);
                            }
                            // With no chosen name, the first attached chain becomes the selected
                            // one, or null when the method has no chains.
                            if (string.IsNullOrEmpty(selectedChainName))
                            {

                                //select the first in list
                                decodingMethodConnector.SelectedChain =
                                    decodingMethodConnector.Chains.Select(c => c.ChainDefinition).FirstOrDefault();
                            }
                            else
                            {
                                //look for selected chain
                                decodingMethodConnector.SelectedChain =
                                    decodingMethodConnector.Chains.First(c => c.ChainDefinition.Name == selectedChainName).
                                        ChainDefinition;
                            }
                        }
                    }


                }
            }
            return deviceDefinition;
        }

        /// <summary>
        /// Sub-chains are converted depth-first by recursion, so stored chains must not contain
        /// themselves directly or indirectly. A sub-chain called twice becomes two separate
        /// ChainDef objects.
        /// </summary>
        private Chains.ChainDef CreateChain(ChainDefinition chainDefinition)
        {
            Chains.ChainDef chain = null;
            if (chainDefinition != null)
            {
                chain = new Chains.ChainDef();
                foreach (ChainComponentDefinition component in chainDefinition.Calls)
                {
                    if (component is ChainComponentOfTypeChainDefinition)
                    {
                        ChainDefinition chainDef = (component as ChainComponentOfTypeChainDefinition).ChainDefinition;
                        ChainDef callChain = CreateChain(chainDef);
                        chain.Calls.Add(new ChainCallDef(callChain));
                    }
                    else
                    {
                        // Components of neither type are skipped.
                        var pluginComponent = component as ChainComponentOfTypePluginDefinition;
                        if (pluginComponent != null)
                        {
                            PluginDef plugin = CreatePlugin(pluginComponent.PluginDefinition);
                            var call = new ChainCallDef(plugin);
                            foreach (var parameterDefinition in pluginComponent.Parameters)
                            {
                                var param = CreateParameter(parameterDefinition);
                                // Only Name, Default and Type are carried into the call's
                                // constant. Description, Optional and IsDumpName are not.
                                call.Parameters.Add(new ConstParam(param.Name, param.Default, param.Type));
                            }
                            chain.Calls.Add(call);
                        }
                    }
                }
                chain.Description = chainDefinition.Description;
                chain.Name = chainDefinition.Name;
            }

            return chain;
        }

        /// <summary>
        /// Create an instance of plugin definition based on the UI plugin definition
        /// </summary>
        /// <param name="pluginDefinition">The UI plugin definition</param>
        /// <returns>An instance of plugin defintion</returns>
        public PluginDef CreatePlugin(PluginDefinition pluginDefinition)
        {
            PluginDef plugin = null;

            if (pluginDefinition != null)
            {
                // The creator is chosen by the record's exact type and throws KeyNotFoundException
                // for an unregistered type.
                plugin = _pluginCreatorDictionary[pluginDefinition.GetType()](pluginDefinition);
                plugin.Actions = GetActions(pluginDefinition);


                plugin.Author = pluginDefinition.Author;
                foreach (ParameterForPluginDefinition def in pluginDefinition.Parameters)
                {
                    // Parameters are appended to whatever Contract.Input the creator produced.
                    plugin.Contract.Input.Add(CreateParameter(def));
                }

                plugin.Description = pluginDefinition.Description;
                plugin.MultiInputDumps = pluginDefinition.IsMultiInputDumps;
                plugin.Name = pluginDefinition.Name;
                plugin.Version = pluginDefinition.Version;
            }

            return plugin;
        }

        /// <summary>
        /// Create an instance of parameter definition based on the UI parameter definition
        /// </summary>
        /// <param name="parameterDefinition">The UI parameter defintion</param>
        /// <returns>An instance of parameter defintion</returns>
        private ParamDef CreateParameter(ParameterDefinition parameterDefinition)
        {
            ParamDef parameter = null;
            if (parameterDefinition != null)
            {
                // Default is typed from the stored text, and IsDumpName comes from the record
                // subtype. This mirrors how CreateParameterDefinition picks the subtype when
                // saving.
                parameter = new ParamDef
                                {
                                    Default = SetParameterDefaultValue(parameterDefinition.Type, parameterDefinition.Value),
                                    Description = parameterDefinition.Description,
                                    IsDumpName = parameterDefinition is DumpNameParameterDefinition,
                                    Optional = parameterDefinition.IsOptional,
                                    Name = parameterDefinition.Name,
                                    Type = GetParamType(parameterDefinition.Type)
                                };
            }

            return parameter;
        }

        /// <summary>
        /// Create an instance of parameter definition based on the UI parameter definition
        /// </summary>
        /// <param name="paramDef">The UI parameter defintion</param>
        /// <param name="parameterDefinition">The Pluign parameter definition</param>
        /// <returns>An instance of parameter defintion</returns>
        private ParameterForPluginDefinition CreateParameterDefinition(ParamDef paramDef,
                                                                       ParameterForPluginDefinition
                                                                           parameterDefinition)
        {
            if (paramDef != null)
            {
                // The subtype is chosen only when a new record is made. An existing record keeps
                // its subtype even if IsDumpName has changed.
                if (parameterDefinition == null)
                    parameterDefinition = (paramDef.IsDumpName) ? new DumpNameParameterDefinition() : new ParameterForPluginDefinition();

                InitParamDef(paramDef, parameterDefinition);
            }
            return parameterDefinition;
        }

        /// <summary>
        /// Init the params definition ComponentsData
        /// </summary>
        /// <param name="paramDef">The UI params definition</param>
        /// <param name="parameterDefinition">The ParameterDefinition</param>
        private void InitParamDef(ParamDef paramDef, ParameterDefinition parameterDefinition)
        {
            // Types other than bool, int, long and string leave Type as it was, which for a new
            // record is the enum's default.
            if (paramDef.Type == typeof(bool))
            {
                parameterDefinition.Type = ParameterTypeEnum.Boolean;
            }
            else if (paramDef.Type == typeof(int))
            {
                parameterDefinition.Type = ParameterTypeEnum.Int32;
            }
            else if (paramDef.Type == typeof(long))
            {
                parameterDefinition.Type = ParameterTypeEnum.Int64;
            }
            else if (paramDef.Type == typeof(string))
            {
                parameterDefinition.Type = ParameterTypeEnum.String;
            }
            // The value is stored as text. For example, true becomes "True" and 12 becomes "12".
            // SetParameterDefaultValue parses these back, and Boolean.Parse ignores case.
            parameterDefinition.Value = (paramDef.Default != null) ? paramDef.Default.ToString() : String.Empty;
            parameterDefinition.Description = paramDef.Description;
            parameterDefinition.IsOptional = paramDef.Optional;
            parameterDefinition.Name = paramDef.Name;
        }

        /// <summary>
        /// Get the type of paramenter
        /// </summary>
        /// <param name="type">THe UI parameter defintion type</param>
        /// <returns>The parameter type</returns>
        private Type GetParamType(ParameterTypeEnum type)
        {
            Type paramType = null;

            // An enum value not listed here gives a null Type.
            switch (type)
            {
                case ParameterTypeEnum.Boolean:
                    paramType = typeof(bool);
                    break;
                case ParameterTypeEnum.Int32:
                    paramType = typeof(int);
                    break;
                case ParameterTypeEnum.Int64:
                    paramType = typeof(long);
                    break;
                case ParameterTypeEnum.String:
                    paramType = typeof(string);
                    break;
            }

            return paramType;
        }

        /// <summary>
        /// Set the parameter definition default type depending on the UI param type
        /// </summary>
        /// <param name="type">The UI param type</param>
        /// <param name="value">The current value of the param</param>
        /// <returns>The appropiate instance depending on the UI param type</returns>
        private object SetParameterDefaultValue(ParameterTypeEnum type, string value)
        {
            object parameterValue = null;

            //If value is null, return null, otherwise, return the equivelent type of param
            if (!string.IsNullOrEmpty(value))
            {
                switch (type)
                {
                    case ParameterTypeEnum.Boolean:
                        // Parse throws FormatException for text that does not fit the type, and
                        // the integer cases throw OverflowException when out of range. For
                        // example, "3000000000" overflows integer but fits longint.
                        parameterValue = Boolean.Parse(value);
                        break;
                    case ParameterTypeEnum.Int32:
                        parameterValue = Int32.Parse(value);
                        break;
                    case ParameterTypeEnum.Int64:
                        parameterValue = Int64.Parse(value);
                        break;
                    case ParameterTypeEnum.String:
                        parameterValue = value;
                        break;
                }
            }

            return parameterValue;
        }

        /// <summary>
        /// Get actions from the plugin definition
        /// </summary>
        /// <param name="pluginDefinition">The plugin defintion in the system model</param>
        /// <returns>A string of actions</returns>
        private string GetActions(PluginDefinition pluginDefinition)
        {
            // Every name is followed by one space, feature names first and then application names.
            // Features A and B with application C give "A B C ".
            StringBuilder strBuilder = new StringBuilder();

            foreach (string phoneFeatureName in pluginDefinition.PhoneFeatures.Select(c => c.Feature.Name))
            {
                strBuilder.AppendFormat("{0} ", phoneFeatureName);
            }

            foreach (string applicationName in pluginDefinition.Applications.Select(c => c.Application.Name))
            {
                strBuilder.AppendFormat("{0} ", applicationName);
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Sets the actions to the target defintion
        /// </summary>
        /// <param name="target">The definition being created by the model</param>
        /// <param name="source">The UI plugin</param>
        private void SetActions(PluginDefinition target, PluginDef source)
        {
            if (!string.IsNullOrEmpty(source.Actions))
            {
                // Splitting on spaces and commas and skipping empty pieces makes the trailing
                // space from GetActions harmless, so actions survive a save and load.
                foreach (string action in source.Actions.Split(new char[]{' ',','}))
                {
                    if (!string.IsNullOrEmpty(action))
                    {
                        // Each token is tried first as a phone feature, then as an application. A
                        // name that exists as both resolves to the feature.
                        SupportedPhoneFeatureDefinition feature =
                            _chainRepositoryDataManager.GetSupportedPhoneFeatureDefinitions().FirstOrDefault(
                                c => c.Name == action);

                        if (feature != null)
                        {
                            if (!target.PhoneFeatures.Select(c => c.Feature).Contains(feature))
                            {
                                target.AddPhoneFeature(feature, 0);
                            }
                        }
                        else
                        {
                            // First throws InvalidOperationException when a token is neither a
                            // known feature nor a known application. Features already added by
                            // then stay on the target.
                            SupportedApplicationDefinition application =
                                _chainRepositoryDataManager.GetSupportedApplicationDefinitions().First(
                                    c => c.Name == action);

                            // Features and applications already on the target are not added twice.
                            if (!target.Applications.Select(c => c.Application).Contains(application))
                            {
                                target.AddApplication(application, 0);
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Create a PluginDef instance of  type TestPlugin as PluginDefined
        /// </summary>
        /// <param name="pluginDefinition">The current plugin defintion</param>
        /// <returns>A TestPlugin instance</returns>
        private PluginDef CreateTestPlugin(PluginDefinition pluginDefinition)
        {
            return new UserPluginDef()
            {
                Hash = (pluginDefinition as UserDefinedPluginDefinition).Hash,
                PackagePath = (pluginDefinition as UserDefinedPluginDefinition).PackagePath,
                ScriptPath = (pluginDefinition as UserDefinedPluginDefinition).ScriptPath,
                IsTestPlugin = true
            };
        }

        /// <summary>
        /// Create a PluginDef instance of  type UserPlugin as PluginDefined
        /// </summary>
        /// <param name="pluginDefinition">The current plugin defintion</param>
        /// <returns>A UserPlugin instance</returns>
        private PluginDef CreateUserPlugin(PluginDefinition pluginDefinition)
        {
            return new UserPluginDef()
                             {
                                 Hash = (pluginDefinition as UserDefinedPluginDefinition).Hash,
                                 PackagePath = (pluginDefinition as UserDefinedPluginDefinition).PackagePath,
                                 ScriptPath = (pluginDefinition as UserDefinedPluginDefinition).ScriptPath,
                                 IsTestPlugin = false
                             };
        }

        /// <summary>
        /// Create a PluginDef instance from a project plugin defintion
        /// </summary>
        /// <param name="pluginDefinition">The current plugin defintion</param>
        /// <returns>A ProjectPlugin instance</returns>
        private PluginDef CreateProjectPlugin(PluginDefinition pluginDefinition)
        {
            return new ProjectPluginDef
                             {
                                 CodePath = (pluginDefinition as ProjectPluginDefinition).CodePath,
                                 ScriptPath = (pluginDefinition as ProjectPluginDefinition).ScriptPath
                             };
        }

        /// <summary>
        /// Create a PluginDef Instance from a Script plugin definition
        /// </summary>
        /// <param name="pluginDefinition">The current plugin definition</param>
        /// <returns>A Script instance</returns>
        private PluginDef CreateScriptPlugin(PluginDefinition pluginDefinition)
        {
            return new ScriptPluginDef { ScriptPath = (pluginDefinition as ScriptPluginDefinition).ScriptPath };
        }

        /// <summary>
        /// Create a PluginDef instance from a native plugin definition
        /// </summary>
        /// <param name="pluginDefinition">The current plugin defintion</param>
        /// <returns>A NativePlugin instance</returns>
        private PluginDef CreateNativePlugin(PluginDefinition pluginDefinition)
        {
            return new NativePluginDef
                             {
                                 AssemblyName = (pluginDefinition as NativePluginDefinition).AssemblyName
                             };
        }
        #region IDisposable Members

        /// <summary>
        /// Dispose the current object
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
        /// <summary>
        /// Reloaded by CreateDeviceDefinition after it adds decoding methods.
        /// </summary>
        IList<DecodingMethodDefinition> _decodingMethods;
        /// <summary>
        /// Device name sets tested in upper case when default decoding methods are assigned to a
        /// new device.
        /// </summary>
        HashSet<string> _fsDevices;
        HashSet<string> _physDevices;
        HashSet<string> _logicalDevices;

        /// <summary>
        /// Adds to file of all devices
        /// </summary>
        /// <param name="deviceName">Device name</param>
        private void UnknownDevice(string deviceName)
        {
            // Opens in append mode, creating the file if it is missing. One name per line, written
            // once for each new device that qualifies.
            using (StreamWriter streamWriter = new StreamWriter(_unknownDeviceListPath, true))
            {
                streamWriter.WriteLine(deviceName);
            }
        }
    }
}
