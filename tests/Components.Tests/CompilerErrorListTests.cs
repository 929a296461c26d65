using System;
using Components.CompilerErrorList;
using Xunit;

namespace Components.Tests
{
    public class CompilerErrorListTests
    {
        private class DoubleClickableList : CompilerErrorListControl
        {
            public void DoubleClickNow()
            {
                OnDoubleClick(EventArgs.Empty);
            }
        }

        [Fact]
        public void Lines_AreNumberedWithTheirKindsIcon_AndADoubleClickReportsTheSelectedLinesPosition()
        {
            using (var list = new DoubleClickableList())
            {
                list.AddLine("name expected", 3, 7, false);
                list.AddLine("unused variable", 9, 2, true);

                var firstLine = list[0].SubItems;
                Assert.Equal(new[] { "1", "name expected", "3", "7" }, new[] { firstLine[1].Text, firstLine[2].Text, firstLine[3].Text, firstLine[4].Text });
                Assert.Equal(0, list[0].ImageIndex);
                Assert.Equal("2", list[1].SubItems[1].Text);
                Assert.Equal(1, list[1].ImageIndex);

                string reported = null;
                list.ErrorReferenceActivted += (line, column) => reported = line + ":" + column;
                list.DoubleClickNow();
                Assert.Null(reported);

                list.CreateControl(); // the list keeps a selection once it has a window
                list.SelectedIndices.Add(1);
                list.DoubleClickNow();
                Assert.Equal("9:2", reported);
            }
        }
    }
}
