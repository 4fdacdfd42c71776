/*
 * Pins the event-name validator through input and output pairs. Valid names pass unchanged, dots
 * and hyphens become underscores, and other characters are dropped. The names shown starting with
 * firebase_ or ga_ gain an X in front, a name left empty becomes Invalid with an error, and
 * results are cut to 40 characters.
 */
using HyperCasual.Analytics;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void EventNamesAreCleanedByTheValidatorRules()
        {
            var same = EventKeyValidator.Validate("level_clear_1");
            Assert.Equal("level_clear_1", same.validName);
            Assert.False(same.HasError);

            Assert.Equal("ad_show_banner", EventKeyValidator.Validate("ad.show-banner").validName);
            Assert.Equal("caf", EventKeyValidator.Validate("café!").validName);
            Assert.Equal("Xfirebase_open", EventKeyValidator.Validate("firebase_open").validName);

            var empty = EventKeyValidator.Validate("???");
            Assert.Equal("Invalid", empty.validName);
            Assert.True(empty.HasError);

            Assert.Equal(40, EventKeyValidator.Validate(new string('a', 45)).validName.Length);
            // The input is 40 characters, the X makes 41, and the cut takes the result back to 40
            // by dropping the last a.
            Assert.Equal("Xga_" + new string('a', 36), EventKeyValidator.Validate("ga_" + new string('a', 37)).validName);
        }
    }
}
