/*
 * Tests that drive the team survival setup screens with key presses and mouse clicks, then check
 * the stored GameData, the drawn lines and the current screen name. The screens run Config, Songs,
 * Names, then Main, or the Hearts screen when hearts are set per player, with Escape stepping back
 * one screen. Press, Click, ShownLine, Shown, ScreenName, Mode and Ids come from CHostTest. The
 * key sequences depend on the order of each screen's controls, so moving a control changes which
 * control a sequence reaches.
 */
using System.Linq;
using VocaluxeLib;
using VocaluxeLib.Songs;
using Xunit;

namespace TeamSurvival.Tests
{
    public class SetupTests : CHostTest
    {
        [Fact]
        public void ConfigSlidesChangeGameDataByKeysAndMouseAndNextGoesToSongs()
        {
            // The first Right turns on HeartsPerPlayer, and each later Down moves to the next
            // slide, first hearts and then jokers.
            Press(Keys.Right, Keys.Down, Keys.Right, Keys.Down, Keys.Right, Keys.Right);
            Assert.True(Mode.GameData.HeartsPerPlayer);
            Assert.Equal(3, Mode.GameData.NumHearts);
            Assert.Equal(3, Mode.GameData.NumJokers);
            // Left and right halves of the hearts slide.
            Click(1200, 435);
            Click(1200, 435);
            Assert.Equal(5, Mode.GameData.NumHearts);
            Click(700, 435);
            Assert.Equal(4, Mode.GameData.NumHearts);
            // The leading ">" marks the selected slide, and "< 4 >" is the value it shows.
            Assert.Contains("> slide SelectSlideNumHearts < 4 >", ShownLine("SelectSlideNumHearts"));
            Click(1300, 930);
            Assert.Equal("CPartyScreenTeamSurvivalSongs", ScreenName);
        }

        [Fact]
        public void ConfigBackLeavesToThePartyModeChoice()
        {
            Press(Keys.Up, Keys.Return);
            Assert.Equal("PartyMode", ScreenName);
        }

        [Fact]
        public void SongsChoicesAreWrittenOnNextAndKeptAfterBack()
        {
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Return);
            // Source Category, sorting Genre, its second category (Rock), song mode Medley, 4 medley songs.
            Press(Keys.Right, Keys.Down, Keys.Right, Keys.Down, Keys.Right, Keys.Down, Keys.Down, Keys.Right, Keys.Right, Keys.Right);
            Press(Keys.Down, Keys.Left, Keys.Down, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalNames", ScreenName);
            Assert.Equal(ESongSource.Category, Mode.GameData.SongSource);
            Assert.Equal(ESongSorting.TR_CONFIG_GENRE, Mode.GameData.Sorting);
            // The index is zero-based, so 1 is Rock, the second category under genre sorting.
            Assert.Equal(1, Mode.GameData.CategoryIndex);
            Assert.Equal(EGameMode.TR_GAMEMODE_MEDLEY, Mode.GameData.GameMode);
            Assert.Equal(4, Mode.GameData.NumMedleySongs);

            Press(Keys.Escape);
            Press(Keys.Up, Keys.Up, Keys.Left, Keys.Escape);
            Assert.Equal("CPartyScreenTeamSurvivalConfig", ScreenName);
            Assert.Equal(ESongSorting.TR_CONFIG_GENRE, Mode.GameData.Sorting);
            Assert.Equal(EGameMode.TR_GAMEMODE_SHORTSONG, Mode.GameData.GameMode);
            Press(Keys.Return);
            Assert.Contains("< Rock >", ShownLine("SelectSlideCategory"));
            Assert.Contains("< TR_GAMEMODE_SHORTSONG >", ShownLine("SelectSlideSongMode"));
            // Only the three modes that the mode allows.
            Assert.Contains("(2/3)", ShownLine("SelectSlideSongMode"));
        }

        [Fact]
        public void NamesPutsProfilesIntoTeamsAndRefusesNextWhileATeamIsEmpty()
        {
            Press(Keys.Down, Keys.Down, Keys.Down, Keys.Return, Keys.Up, Keys.Up, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalNames", ScreenName);
            // Ann and Ben into team 1, then Ben moved to team 2 and back.
            Press(Keys.Down, Keys.Down, Keys.Return, Keys.Up, Keys.Right, Keys.Down, Keys.Return);
            // Next is refused because team 2 is still empty, so the screen stays on Names.
            Press(Keys.Down, Keys.Down, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalNames", ScreenName);
            Assert.Contains("\"1: Ann, Ben  |  2: \"", ShownLine("TextTeams"));

            Press(Keys.Up, Keys.Up, Keys.Up, Keys.Up, Keys.Right, Keys.Down, Keys.Right, Keys.Down, Keys.Return);
            Press(Keys.Up, Keys.Right, Keys.Down, Keys.Return);
            Assert.Contains("\"1: Ann, Ben  |  2: Cleo, Dan\"", ShownLine("TextTeams"));
            Press(Keys.Up, Keys.Left, Keys.Down, Keys.Down, Keys.Return);
            Assert.Contains("\"1: Ann, Ben  |  2: Dan\"", ShownLine("TextTeams"));
            Press(Keys.Down, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalMain", ScreenName);
            Assert.Equal(new[] { Ids[0], Ids[1] }, Mode.GameData.ProfileIdsTeam1);
            Assert.Equal(new[] { Ids[3] }, Mode.GameData.ProfileIdsTeam2);
            Assert.Equal(1, Mode.GameData.NumPlayerTeam2);

            Press(Keys.Escape);
            Assert.Equal("CPartyScreenTeamSurvivalNames", ScreenName);
            Press(Keys.Escape);
            Assert.Equal("CPartyScreenTeamSurvivalSongs", ScreenName);
        }

        [Fact]
        public void HeartsPerPlayerAreSetByKeysAndClicksWithinOneToFiveAndStartTheGame()
        {
            Mode.GameData.ProfileIdsTeam1 = Ids.Take(2).ToList();
            Mode.GameData.ProfileIdsTeam2 = Ids.Skip(2).Take(2).ToList();
            // The leading Right turns on hearts per player, so Next on Names opens the Hearts
            // screen instead of Main.
            Press(Keys.Right, Keys.Down, Keys.Down, Keys.Down, Keys.Return, Keys.Up, Keys.Up, Keys.Return, Keys.Up, Keys.Up, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalHearts", ScreenName);

            // Three Lefts bottom out at 1 for the first player, and four Rights on the next row
            // top out at 5, the ends of the one-to-five range.
            Press(Keys.Left, Keys.Left, Keys.Left);
            Press(Keys.Down, Keys.Right, Keys.Right, Keys.Right, Keys.Right);
            // The third heart of team 2's first row.
            Click(1480 + 2 * 56 + 20, 290);
            Assert.Equal(1, Mode.GetStartHearts(Ids[0]));
            Assert.Equal(5, Mode.GetStartHearts(Ids[1]));
            Assert.Equal(3, Mode.GetStartHearts(Ids[2]));
            Assert.Equal(2, Mode.GetStartHearts(Ids[3]));
            Assert.Contains(Shown, line => line.Contains("heart alpha 1.00 at 1592 269"));
            Assert.Contains(Shown, line => line.Contains("heart alpha 0.20 at 1648 269"));

            // Down past the last row reaches the buttons; Left switches to Back and Right again to Next.
            Press(Keys.Down, Keys.Down, Keys.Left);
            Assert.Contains("> button ButtonBack", ShownLine("ButtonBack"));
            Press(Keys.Right, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalMain", ScreenName);
            // Players keep the order of team 1 followed by team 2, so the start hearts read 1, 5,
            // 3, 2.
            Assert.Equal(new[] { 1, 5, 3, 2 }, Mode.GameData.Players.Select(player => player.Hearts));
            Press(Keys.Escape);
            Assert.Equal("CPartyScreenTeamSurvivalHearts", ScreenName);
        }
    }
}
