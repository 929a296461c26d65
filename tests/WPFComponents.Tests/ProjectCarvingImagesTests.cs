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
            var node = CreateNode("ProjectCarvingImages", project);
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
            var node = CreateNode("ProjectReports", project, project.Reports);
            Assert.Contains(node, Handlers(typeof(CarvingService), "StringCarverAdded"));

            ProjectService.CloseProject(project.Guid);

            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "ImageCarverAdded"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "StringCarverAdded"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "ImageCarverRemoved"));
            Assert.DoesNotContain(node, Handlers(typeof(CarvingService), "StringCarverRemoved"));
            Assert.DoesNotContain(node, Handlers(typeof(ProjectService), "ProjectClosing"));
            Assert.DoesNotContain(node, Handlers(typeof(ProjectService), "ProjectLoaded"));
        }

        /// <summary>The project tree's nodes are internal, so they are made through reflection.</summary>
        private static object CreateNode(string name, params object[] args)
        {
            return Activator.CreateInstance(typeof(ProjectNode).Assembly.GetType("WPFComponents.ProjectTree." + name),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        private static IEnumerable<object> Handlers(Type service, string eventName)
        {
            var handlers = (Delegate)service.GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return handlers == null ? Enumerable.Empty<object>() : handlers.GetInvocationList().Select(h => h.Target);
        }
    }
}
