using System;
using System.Linq;
using System.Threading;
using Data;
using Data.Files;
using Data.Tags;
using Logic.Services.Carving;
using Logic.Services.Project;
using Logic.Services.Search;
using Logic.Services.Tags;
using Logic.Services.WatchLists;
using Utils.Search;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// Tags and watch lists as App joins them: TagsService and SearchService initialized before
    /// any project, projects made by ProjectService.
    /// </summary>
    [Collection("Program")]
    public class TagsAndWatchListsTests
    {
        private static readonly object Started = Start();

        private static object Start()
        {
            CarvingTests.NewProject();
            SearchService.Initialize();
            TagsService.Initialize();
            return new object();
        }

        private static ProjectState CarvedProject(params ImageCarvingScanType[] runs)
        {
            int[] offsets;
            var project = CarvingTests.ProjectWithJpegs(out offsets, ProjectService.CreateNewProject());
            foreach (var scanType in runs.DefaultIfEmpty(ImageCarvingScanType.Quick))
            using (var done = new ManualResetEventSlim())
            {
                Action<ProjectState, ImagesCarver> removed = (p, c) => { if (p == project) done.Set(); };
                CarvingService.ImageCarverRemoved += removed;
                try
                {
                    CarvingService.AddImagesCarver(project, scanType).Extract(true, project.DataStore, project.DataStore.Images);
                    CarvingTests.WaitFor(done);
                }
                finally
                {
                    CarvingService.ImageCarverRemoved -= removed;
                }
            }
            return project;
        }

        [Fact]
        public void CarvedImagesAreListedUnderTheirTagAndFoundByAWatchList()
        {
            var project = CarvedProject();
            var carved = project.DataStore.CarvedFileSystems["Images"].Children.Single();

            Assert.Contains(carved, project.DataStore.TaggedFiles[MediaTags.Image].Cast<Node>());
            Assert.Same(project, ProjectService.GetProjectByEntity(carved));
            WatchListSearchService.SetProvider(project);
            var found = WatchListSearchService.SearchByTerms(new[] { new SearchTerm(carved.Name) }, null);
            Assert.Contains(found, r => r.Item == carved);
            ProjectService.CloseProject(project.Guid);
        }

        [Fact]
        public void CarvingAgainListsEachCarvedImageOnceUnderItsTagAndInAWatchList()
        {
            var project = CarvedProject(ImageCarvingScanType.Quick, ImageCarvingScanType.Full);
            var carved = project.DataStore.CarvedFileSystems["Images"].Children.OrderBy(n => n.Name).ToList();

            Assert.Equal(2, carved.Count);
            Assert.Equal(carved, project.DataStore.TaggedFiles[MediaTags.Image].Cast<Node>().OrderBy(n => n.Name));
            WatchListSearchService.SetProvider(project);
            var found = WatchListSearchService.SearchByTerms(new[] { new SearchTerm("phone_") }, null);
            Assert.Equal(carved, found.Select(r => r.Item).Cast<Node>().OrderBy(n => n.Name));
            ProjectService.CloseProject(project.Guid);
        }

        [Fact]
        public void LiveWatchListSearchesAnswerForEachOpenProject()
        {
            var first = CarvedProject();
            var second = CarvedProject();
            var terms = new[] { new SearchTerm("phone_") };

            foreach (var project in new[] { first, second, first })
            {
                var node = project.DataStore.CarvedFileSystems["Images"].Children.Single();
                var results = WatchListSearchService.SearchNodeByTerms(node, terms, project).ToList();
                Assert.Equal(project.Guid, Assert.Single(results).ProjectId);
            }
            ProjectService.CloseProject(first.Guid);
            ProjectService.CloseProject(second.Guid);
        }
    }
}
