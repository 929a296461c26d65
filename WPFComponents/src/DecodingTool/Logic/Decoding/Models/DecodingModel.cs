using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xaml;
using System.Xml;
using Microsoft.Practices.Prism.Events;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;
using WPFComponents.DecodingTool.UI.Events;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    /// <summary>
    /// The database that the tool decodes, and its decoding: the functions set on its columns,
    /// saved to and loaded from a decoding file written in XAML.
    /// </summary>
    public class DecodingModel : IDecodingModel, IDecodingPackageModel
    {
        // Decoding files name only the decoding models' types.
        private static readonly XamlSchemaContext Schema = new XamlSchemaContext(new[] { typeof(DecodingPackage).Assembly, typeof(object).Assembly });

        private IDatabaseDataSource _database;

        /// <summary>
        /// Opens the database and announces it to the tool's panes.
        /// </summary>
        public void LoadDatabase(string databaseFilePath)
        {
            _database = new SQLiteDatabaseDataSource(databaseFilePath);
            PublishLoaded();
        }

        private void PublishLoaded()
        {
            ServiceManager.Get<IEventAggregator>().GetEvent<LoadedEvent<IDatabaseDataSource>>().Publish(new LoadedEvent<IDatabaseDataSource>.Payload(_database));
        }

        public DecodingPackage GetDecodingPackage()
        {
            var dataSource = new DatabaseDecodingDataSource
            {
                Id = Path.GetFileName(_database.FilePath),
                DatabaseType = "SQLite",
                SearchPaths = new List<DecodingDataSourcePath> { new DecodingDataSourcePath { SearchPattern = Path.GetFileName(_database.FilePath) } }
            };
            var tables = _database.TableSource.Select(t => new TableDatabaseDecoding
            {
                TableName = t.Name,
                ColumnDecodings = t.Columns.Where(c => c.DecodingFunctions.Any()).Select(c => new ColumnDatabaseDecoding
                {
                    ColumnName = c.Name,
                    FunctionDefinitions = c.DecodingFunctions.Select(f => new DecodingFunctionDefinition
                    {
                        FunctionDescriptorId = f.Descriptor.Id,
                        ExpressionDefinitions = f.NamedParameters.Select(p => (DecodingExpressionDefinition) new DecodingFunctionParameterDefinition
                        {
                            ParameterName = ((IPropertyDescriptor) p.Descriptor).PropertyName,
                            ParameterValue = p.Evaluate()
                        }).ToList()
                    }).ToList()
                }).ToList()
            }).Where(t => t.ColumnDecodings.Any()).ToList();
            return new DecodingPackage
            {
                DataSources = new List<DecodingDataSource> { dataSource },
                Decodings = new List<DecodingBase> { new DatabaseDecoding { DataSourceId = dataSource.Id, TableDecodings = tables } }
            };
        }

        public Task SaveDecodingFileAsync(string decodingFilePath)
        {
            var package = GetDecodingPackage();
            return Task.Run(() =>
            {
                using (var writer = XmlWriter.Create(decodingFilePath, new XmlWriterSettings { Indent = true }))
                {
                    XamlServices.Transform(new XamlObjectReader(package, Schema), new XamlXmlWriter(writer, Schema));
                }
            });
        }

        /// <summary>
        /// Sets the functions of the file on the columns of the same names in the open database,
        /// then announces the database again so that the panes show them.
        /// </summary>
        public Task LoadDecodingPackageAsync(string decodingFilePath)
        {
            return Task.Run(() =>
            {
                using (var reader = new XamlXmlReader(decodingFilePath, Schema))
                {
                    Apply((DecodingPackage) XamlServices.Load(reader));
                }
                PublishLoaded();
            });
        }

        private void Apply(DecodingPackage package)
        {
            var descriptors = ServiceManager.Get<IDecodingFunctionCatalog>().GetDecodingFunctionDescriptors().ToDictionary(d => d.Id);
            foreach (var table in package.Decodings.OfType<DatabaseDecoding>().SelectMany(d => d.TableDecodings))
            {
                var tableSource = _database.TableSource.FirstOrDefault(t => t.Name == table.TableName);
                if (tableSource == null)
                    continue;
                foreach (var column in table.ColumnDecodings)
                {
                    var columnSource = tableSource.Columns.FirstOrDefault(c => c.Name == column.ColumnName);
                    if (columnSource == null)
                        continue;
                    columnSource.ClearDecodingFunctions();
                    foreach (var definition in column.FunctionDefinitions)
                    {
                        var function = (DecodingFunction) descriptors[definition.FunctionDescriptorId].CreateExpression();
                        foreach (var parameter in definition.ExpressionDefinitions.OfType<DecodingFunctionParameterDefinition>())
                        {
                            var property = function.GetType().GetProperty(parameter.ParameterName);
                            property.SetValue(function, Convert.ChangeType(parameter.ParameterValue, property.PropertyType, CultureInfo.InvariantCulture), null);
                        }
                        columnSource.AppendDecodingFunction(function);
                    }
                }
            }
        }
    }
}
