using System.Linq;
using LorroTix.PrismExtensions.Regions.CommandModel;
using Xunit;

namespace LorroTix.Tests
{
    public class CommandModelTreeTests
    {
        [Fact]
        public void Group_KeepsChildrenSortedByHintWithSeparatorsLeading()
        {
            var group = new CommandGroupModel();
            var noHint = new CommandModel { Title = "none" };
            var b = new CommandModel { Title = "b", SortingHint = "b" };
            var a = new CommandModel { Title = "a", SortingHint = "A" };
            var separatorB = new CommandSeparatorModel("b");
            var separatorFirst = new CommandSeparatorModel("0");

            group.Add(noHint);
            group.Add(b);
            group.Add(separatorB);
            group.Add(a);
            group.Add(separatorFirst);

            // Hints compare without case, commands without one go last, and a separator leads the
            // commands that share its hint.
            Assert.Equal(new CommandModelBase[] { separatorFirst, a, separatorB, b, noHint }, group.Items.ToArray());
            // A separator that ends up first has nothing before it, so it is hidden.
            Assert.False(separatorFirst.IsVisible);
            Assert.True(separatorB.IsVisible);
        }
    }
}
