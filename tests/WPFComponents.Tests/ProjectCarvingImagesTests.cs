using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Logic.Services.Carving;
using Logic.Services.Project;
using WPFComponents.ProjectTree;
using Xunit;

namespace WPFComponents.Tests
{
    public class ProjectCarvingImagesTests
    {
        [Fact]
        public void ClosingItsProjectDetachesTheCarvedImagesNodeFromTheCarvingAndProjectEvents()
        {
            ProgramServices.Register();
            var project = ProjectService.CreateNewProject();
            var node = Activator.CreateInstance(typeof(ProjectNode).Assembly.GetType("WPFComponents.ProjectTree.ProjectCarvingImages"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { project }, null);
            Assert.Contains(node, Handlers(typeof(CarvingService), "ImageCarverAdded"));

            ProjectService.CloseProject(project.Guid);

            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "ImageCarverAdded"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "ImageCarverRemoved"));
            Assert.DoesNotContain(node, Handlers(typeof(ProjectService), "ProjectClosing"));
            Assert.DoesNotContain(node, Handlers(typeof(ProjectService), "ProjectLoaded"));
        }

        [Fact]
        public void ClosingItsProjectDetachesTheReportsNodeFromTheCarvingAndProjectEvents()
        {
            ProgramServices.Register();
            var project = ProjectService.CreateNewProject();
            var node = Activator.CreateInstance(typeof(ProjectNode).Assembly.GetType("WPFComponents.ProjectTree.ProjectReports"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { project, project.Reports }, null);
            Assert.Contains(node, Handlers(typeof(CarvingService), "StringCarverAdded"));

            ProjectService.CloseProject(project.Guid);

            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "ImageCarverAdded"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "StringCarverAdded"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "ImageCarverRemoved"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "StringCarverRemoved"));
            Assert.DoesNotContain(node, Handlers(typeof(ProjectService), "ProjectClosing"));
            Assert.DoesNotContain(node, Handlers(typeof(ProjectService), "ProjectLoaded"));
        }

        private static IEnumerable<object> Handlers(Type service, string eventName)
        {
            var handlers = (Delegate)service.GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return handlers == null ? Enumerable.Empty<object>() : handlers.GetInvocationList().Select(h => h.Target);
        }
    }
}
