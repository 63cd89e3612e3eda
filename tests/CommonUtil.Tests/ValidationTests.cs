/*
 * Tests how item groups, named colors and two validation attributes report errors. One ItemGroup
 * goes through several states: a fresh group fails both rules, a name plus sort index 1 clears
 * them, and a reported conversion error or an empty name makes Validate fail again. The theories
 * pass single values straight to each attribute's IsValid.
 */
using ColorTheme;
using ItemGroups;
using Strings2;
using Validation.Range;
using ValidationRules;
using Xunit;

namespace CommonUtil.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// Expected error for a sort index below 1, shared by ItemGroup and NamedColor.
        /// </summary>
        const string SortIndexMessage = "当前值必须>=1";

        [Fact]
        public void ItemGroupValidatesItsNameAndSortIndex()
        {
            var group = new ItemGroup();
            Assert.Equal(StringTable.GetString(5266), group["GroupName"]);
            Assert.Equal(SortIndexMessage, group["SortIndex"]);
            // HotKey has no rule, so its indexer gives an empty string and it is not among the two
            // validated properties.
            Assert.Equal(string.Empty, group["HotKey"]);
            Assert.Equal(2, group.GetValidatedPropertyCount());
            Assert.Equal(0, group.GetValidPropertyCount()); // counts the properties whose rules pass
            Assert.False(group.Validate());

            group.SetPropertyValue("GroupName", "g");
            group.SortIndex = 1;
            Assert.Equal(string.Empty, group["GroupName"]);
            Assert.Equal(string.Empty, group.Error);
            Assert.Equal(2, group.GetValidPropertyCount());
            Assert.True(group.Validate());

            // Validate fails while the reported count is nonzero, even though both property rules
            // pass.
            group.ValidationExceptionsChanged(1); // a binding's conversion error, told by ValidationErrorBehavior
            Assert.False(group.Validate());
            group.ValidationExceptionsChanged(0);
            group.GroupName = "";
            Assert.False(group.Validate());
            Assert.Equal(StringTable.GetString(5266), group.Error);

            group.GroupName = "g";
            group.PropertyChanged += (s, e) => { };
            group.SortIndex = 0; // with a listener, each change revalidates
            Assert.False(group.IsValid);
            Assert.Equal(SortIndexMessage, group.Error);

            var color = new NamedColor { SortIndex = -2 };
            Assert.Equal(1, color.GetValidatedPropertyCount());
            Assert.Equal(SortIndexMessage, color.Error);
            Assert.False(color.Validate());
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("", false)]
        [InlineData(" ", true)]
        [InlineData(0, true)]
        public void NotEmptyRefusesNullAndEmptyText(object value, bool valid)
        {
            // Only null and empty text fail; whitespace and a non-string zero pass.
            Assert.Equal(valid, new NotEmptyAttribute().IsValid(value));
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData(0.5, false)]
        [InlineData(1, true)]
        [InlineData("2", true)]
        public void MinimumValueRefusesSmallerNumbers(object value, bool valid)
        {
            // The text "2" is accepted as at least the minimum of 1, while 0.5 falls below it.
            Assert.Equal(valid, new MinimumValueAttribute(1).IsValid(value));
        }
    }
}
