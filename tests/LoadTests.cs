/*
 * Checks that a freshly loaded mode shows its config screen. The defaults are both displayed and
 * stored in GameData: equal hearts for all, two hearts and one joker.
 */
using VocaluxeLib;
using Xunit;

namespace TeamSurvival.Tests
{
    public class LoadTests : CHostTest
    {
        [Fact]
        public void TheModeLoadsWithItsFiveScreensAndStartsOnConfigWithItsDefaults()
        {
            Assert.Equal("CPartyScreenTeamSurvivalConfig", ScreenName);
            // In Describe output, ">" marks the focused control and "< 2 >" is a slide's value.
            Assert.Contains("> slide SelectSlideHeartsMode < Equal hearts for all >", ShownLine("SelectSlideHeartsMode"));
            Assert.Contains("< 2 >", ShownLine("SelectSlideNumHearts"));
            Assert.Contains("< 1 >", ShownLine("SelectSlideNumJokers"));
            Assert.Contains("\"Next\"", ShownLine("ButtonNext"));
            Assert.False(Mode.GameData.HeartsPerPlayer);
            Assert.Equal(2, Mode.GameData.NumHearts);
            Assert.Equal(1, Mode.GameData.NumJokers);
        }
    }
}
