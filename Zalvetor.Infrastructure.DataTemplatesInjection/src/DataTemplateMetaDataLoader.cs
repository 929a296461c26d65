/*
 * Gathers data template entries into one static list that is built lazily on the first query.
 * InitList scans every .dll beside the executing assembly, creates each handler type found in
 * those that reference this assembly, and appends the entries it returns. Clear drops the list, so
 * the next query scans again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Services.Logger;

namespace Zalvetor.Infrastructure.DataTemplatesInjection
{
    public static class DataTemplateMetaDataLoader
    {
        /// <summary>
        /// Null means not yet built, and InitList scans only while it is null.
        /// </summary>
        private static List<DataTemplateMetaData> _templatesList;

        public static void InitList()
        {
            if (_templatesList == null)
            {
                _templatesList = new List<DataTemplateMetaData>();
                SetCurrentDirectoryToAssemblyPath();
                // EndsWith is case-sensitive here, so files ending in ".DLL" are skipped.
                var libFilesPath = Directory.GetFiles(Directory.GetCurrentDirectory()).Where(c => c.EndsWith(".dll"));
                foreach (string filePath in libFilesPath)
                {
                    try
                    {
                        var asm = Assembly.LoadFile(filePath);
                        LoadTypesFromTemplates(asm);
                    }
                    catch (Exception e)
                    {
                        // A failing file is logged and skipped, but entries it added before
                        // failing stay in the list.
                        ServiceLog.Error(e);
                    }
                }
            }
        }
                
        public static void AddAssemblyDataTemplate(Assembly assembly)
        {
            if (_templatesList == null)
            {
                // Creating the list without scanning makes a later InitList see it as non-null and
                // skip the directory scan.
                _templatesList = new List<DataTemplateMetaData>();
            }
            if (assembly != null)
            {
                LoadTypesFromTemplates(assembly);
            }
        }

        public static IEnumerable<DataTemplateMetaData> GetDetailsForCertainCase(string caseName)
        {
            InitList();
            // The query is deferred and case-sensitive, and it reads the list when enumerated.
            return _templatesList.Where(c => c.Case == caseName);
        }

        private static void LoadTypesFromTemplates(Assembly assembly)
        {
            // An assembly that does not reference this one by simple name is never searched for
            // handler types.
            if (assembly.GetReferencedAssemblies().FirstOrDefault(c => c.Name == typeof(DataTemplateMetaDataLoader).Assembly.GetName().Name) != null)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.GetInterfaces().FirstOrDefault(w => w.Name == typeof(IDataTemplatesHandler).Name) != null)
                    {
                        // Interfaces are matched by simple name only, and true allows non-public
                        // parameterless constructors.
                        _templatesList.AddRange(((IDataTemplatesHandler)Activator.CreateInstance(type,true)).GetDataTemplateDetails());
                    }
                }
            }
        }
        
        private static void SetCurrentDirectoryToAssemblyPath()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string directoryName = System.IO.Path.GetDirectoryName(executingAssembly.Location);
            // This changes the working directory for the whole process.
            Directory.SetCurrentDirectory(directoryName);
        }

        public static void Clear()
        {
            if (_templatesList != null)
            {
                _templatesList.Clear();
            }
            _templatesList = null;
        }
    }
}
