using System.IO;
using System.Linq;
using System.Windows.Threading;
using Data.Files;
using Data.Memory;
using Data.Models.ContactModels;
using Devart.Data.SQLite;
using Logic.Services.Project;
using Microsoft.Scripting;
using Services.Python;
using WPFComponents.PythonShell.Language;
using Utils.Streams;
using WPFComponents.Utils.MVVM;
using Xunit;

namespace WPFComponents.Tests
{
    public class PythonShellTests
    {
        [Fact]
        public void TheShellStartsOnTheActiveProjectAndItsLinesReadTheStoreAndADatabaseFile()
        {
            // The shell copies database files into the isolated storage, named after the product.
            ProgramServices.Register();
            var project = ProjectService.CreateNewProject();
            ProjectService.ActiveProject = project;
            project.DataStore.Models.Add(new Contact());

            var dbPath = Path.GetTempFileName();
            using (var connection = new SQLiteConnection("Data Source=" + dbPath))
            {
                connection.Open();
                new SQLiteCommand("create table calls(number text); insert into calls values('1'), ('2'), ('3')", connection).ExecuteNonQuery();
            }
            var bytes = File.ReadAllBytes(dbPath);
            File.Delete(dbPath);
            var db = Node.CreateFile();
            db.Name = "calls.db";
            db.Data = new MemoryRange(new Chunk(new MemoryStream(bytes), 0, bytes.Length));

            using (var shell = new PythonShellViewModel { Dispatcher = Dispatcher.CurrentDispatcher })
            {
                Assert.Same(project, shell.SelectedProject);
                var scope = shell.ScriptWrapper.Scope;
                scope.SetVariable("db", db);
                foreach (var line in new[]
                {
                    "import clr; clr.AddReference('Data'); from Data.Models.ContactModels import Contact",
                    "contacts = len(ds.Models[Contact])",
                    "c = Sqlib.ConnectTo(db); c.Open()",
                    "r = Sqlib.RunCommand(Sqlib.CreateCommand(c, 'select count(*) from calls')); ok = r.Read(); calls = r.GetInt64(0)",
                })
                {
                    shell.ScriptWrapper.Engine.CreateScriptSourceFromString(line, SourceCodeKind.InteractiveCode).Execute(scope);
                }

                Assert.Equal(1, scope.GetVariable<int>("contacts"));
                Assert.Equal(3L, scope.GetVariable<long>("calls"));
            }
        }

        [Fact]
        public void CompletingAMethodOfASecondClassShowsThatClassesOwnDocumentation()
        {
            var wrapper = new ScriptWrapper(IronPython.Hosting.Python.CreateEngine());
            wrapper.RunScriptString("class A:\n def run(self): 'Runs A.'\nclass B:\n def run(self): 'Runs B.'\na = A(); b = B()");
            var provider = new PythonCompletionProvider(wrapper, null);

            provider.GetMemberNames(new PythonCompletionProvider.CompletionCode(".", "a")).ToList();
            var run = provider.GetMemberNames(new PythonCompletionProvider.CompletionCode(".", "b")).Single(i => i.Name == "run");

            Assert.Contains("Runs B.", run.Description);
        }
    }
}
