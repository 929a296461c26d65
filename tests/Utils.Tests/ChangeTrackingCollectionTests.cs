using System.Collections.Generic;
using Utils.Collections;
using Xunit;

namespace Utils.Tests
{
    public class ChangeTrackingCollectionTests
    {
        [Fact]
        public void Edits_StayOffTheOriginalUntilCommitReplaysThemInOrder()
        {
            var original = new List<string> { "a", "b", "c" };
            var tracked = new ChangeTrackingCollection<string>(original);

            tracked.Add("d");
            tracked.RemoveAt(0);
            tracked.Insert(1, "x");
            tracked[0] = "B";

            Assert.Equal(new[] { "B", "x", "c", "d" }, tracked);
            Assert.Equal(new[] { "a", "b", "c" }, original);
            Assert.Equal(new[] { "B", "x", "d" }, tracked.AddedItems);
            Assert.Equal(new[] { "a", "b" }, tracked.RemovedItems);

            tracked.Commit();

            Assert.Equal(new[] { "B", "x", "c", "d" }, original);
            Assert.False(tracked.CanUndo);
            Assert.False(tracked.CanRedo);
        }

        [Fact]
        public void UndoAndRedo_WalkBackAndForthThroughEveryKindOfEdit()
        {
            var tracked = new ChangeTrackingCollection<string>(new List<string> { "a", "b", "c" });

            tracked.RemoveAt(1);
            tracked.Insert(0, "x");
            tracked[1] = "A";
            tracked.Clear();
            Assert.Empty(tracked);

            tracked.Undo();
            Assert.Equal(new[] { "x", "A", "c" }, tracked);
            tracked.Undo();
            Assert.Equal(new[] { "x", "a", "c" }, tracked);
            tracked.Undo();
            tracked.Undo();
            Assert.Equal(new[] { "a", "b", "c" }, tracked);
            Assert.False(tracked.CanUndo);
            tracked.Undo();  // nothing left: no change
            Assert.Equal(new[] { "a", "b", "c" }, tracked);

            tracked.Redo();
            tracked.Redo();
            Assert.Equal(new[] { "x", "a", "c" }, tracked);
            Assert.True(tracked.CanRedo);
        }

        [Fact]
        public void NewEditAfterUndo_DropsTheRedoHistory_AndUndoOfRemoveKeepsTheItem()
        {
            var tracked = new ChangeTrackingCollection<string>(new List<string> { "a", "b" });

            tracked.Add("c");
            tracked.Undo();
            Assert.True(tracked.CanRedo);
            Assert.True(tracked.Remove("a"));
            Assert.False(tracked.CanRedo);
            Assert.False(tracked.Remove("zz"));

            tracked.Undo();
            Assert.Equal(2, tracked.Count);
            Assert.Contains("a", tracked);
        }

        [Fact]
        public void Commit_ToAnotherListReplaysOntoThatList()
        {
            var target = new List<int> { 1, 2 };
            var tracked = new ChangeTrackingCollection<int>(new List<int> { 1, 2 });
            tracked.Add(3);
            tracked.Remove(1);

            tracked.Commit(target);

            Assert.Equal(new[] { 2, 3 }, target);
        }
    }
}
