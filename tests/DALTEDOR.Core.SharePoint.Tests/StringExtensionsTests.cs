/*
 * Checks the string extensions that join URL parts with MakeUrl and change first letters. Because
 * they are extension methods, they can be called on a null string.
 */
using Xunit;

namespace DALTEDOR.Core.Tests
{
    public class StringExtensionsTests
    {
        [Theory]
        [InlineData("/sites/a", "Lists/Tasks", "/sites/a/Lists/Tasks")]
        [InlineData("/sites/a/", "/Lists/Tasks", "/sites/a/Lists/Tasks")]
        [InlineData("/sites/a", "/Lists/Tasks", "/sites/a/Lists/Tasks")]
        [InlineData(null, "Lists/Tasks", "Lists/Tasks")]
        [InlineData("/sites/a", null, "/sites/a")]
        public void MakeUrl_joins_with_one_slash(string first, string second, string expected)
        {
            // One slash is kept at the join whichever part carries it. If either part is null, the
            // other part comes back unchanged.
            Assert.Equal(expected, first.MakeUrl(second));
        }

        [Fact]
        public void Case_helpers_change_first_letters_and_reject_null()
        {
            Assert.Equal("Ivan Petrov", "ivan petrov".UppercaseFirstLetterEachWord());
            Assert.Equal("ivan", "Ivan".LowcaseFirstLetter());
            // Unlike MakeUrl, UppercaseFirstLetter throws ArgumentNullException when called on
            // null.
            Assert.Throws<System.ArgumentNullException>(() => ((string)null).UppercaseFirstLetter());
        }
    }
}
