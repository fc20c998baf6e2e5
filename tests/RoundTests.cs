/*
 * Plays the mode through the host's screens with the seeded random source and checks the rules of
 * a round. These cover what the main screen shows, lost hearts, ties and rematches, when a
 * champion is decided, how songs are chosen for normal and medley rounds, jokers, and how the
 * duels of a pass are drawn.
 */
using System.Linq;
using System.Threading;
using VocaluxeLib;
using VocaluxeLib.Screens;
using VocaluxeLib.Songs;
using Xunit;

namespace TeamSurvival.Tests
{
    public class RoundTests : CHostTest
    {
        /// <summary>
        /// Gives the ids of the songs set for the current game, one per song of a medley.
        /// </summary>
        private static int[] SungSongs => Enumerable.Range(0, CBase.Game.GetNumSongs()).Select(i => CBase.Game.GetSong(i).Id).ToArray();

        [Fact]
        public void MainShowsTheDuelGoesBackBeforeItAndAsksBeforeLeavingAfterIt()
        {
            // Ann and Ben face Cleo. Cleo is the only singer of team 2, so she is always second,
            // while the first singer is drawn from team 1 and is therefore read from the duel.
            StartGame(2, 1);
            Assert.Contains("\"Team 2\"", ShownLine("TextTeam2"));
            Assert.Contains("\"" + CBase.Profiles.GetPlayerName(Mode.CurrentDuel.Players[0].ProfileId) + "\"", ShownLine("TextDuelName1"));
            Assert.Contains("\"Cleo\"", ShownLine("TextDuelName2"));
            // A pass has one duel per player of the larger team, here two.
            Assert.Contains("\"Pass 1   ·   Duel 1 / 2\"", ShownLine("TextPass"));
            Assert.Equal(3, Shown.Count(line => line.Contains("TextCardName")));
            // Three players with two hearts each gives six full hearts.
            Assert.Equal(6, Shown.Count(line => line.Contains("heart alpha 1.00")));
            // Before any duel is sung, Escape goes back to Names and Return comes back to the main
            // screen.
            Press(Keys.Escape);
            Assert.Equal("CPartyScreenTeamSurvivalNames", ScreenName);
            Press(Keys.Return);

            var loser = Mode.CurrentDuel.Players[0];
            // Losing 10 to 20 costs the first singer one heart, taking them from 2 to 1.
            SingDuel(10, 20);
            Assert.Equal(1, loser.Hearts);
            Assert.DoesNotContain(Shown, line => line.Contains("heart alpha 0.18"));
            // The lost heart fades only after a delay, so before the sleep no heart is dimmed.
            // After 1300 ms and an Update, exactly one heart shows at alpha 0.18.
            Thread.Sleep(1300);
            CBase.Graphics.Update();
            Assert.Single(Shown, line => line.Contains("heart alpha 0.18"));
            Assert.DoesNotContain(Shown, line => line.Contains("ButtonBack"));

            // Once a duel has been sung there is no back button. Escape opens a popup with No
            // focused, and Return on No closes it. Escape, Left and Return then confirm and leave
            // to the host's Party placeholder.
            Press(Keys.Escape);
            Assert.Contains("> button ButtonPopupNo", ShownLine("ButtonPopupNo"));
            Press(Keys.Return);
            Assert.DoesNotContain(Shown, line => line.Contains("ButtonPopupNo"));
            Press(Keys.Escape, Keys.Left, Keys.Return);
            Assert.Equal("Party", ScreenName);
        }

        [Fact]
        public void TheChampionIsDecidedTheMomentATeamIsOutAndShownWithItsSurvivors()
        {
            // Each player has one heart. At 50 to 10, Cleo loses her only heart and team 2 is out.
            // Team 1 wins at once, with DuelIndex still 0, even though the pass had a second duel.
            StartGame(2, 1, hearts: 1);
            SingDuel(50, 10);
            Assert.Equal(0, Mode.GameData.WinnerTeam);
            Assert.Equal(0, Mode.GameData.DuelIndex);
            Assert.Contains("\"Team 1\"", ShownLine("TextChampion "));
            // Both survivors of team 1 appear as cards, and Exit is the only button left.
            Assert.Equal(2, Shown.Count(line => line.Contains("StaticCardAvatar") && line.Contains(" 470 110x110")));
            Assert.Contains("> button ButtonExit", Assert.Single(Shown, line => line.Contains("button ")));
            Press(Keys.Return);
            Assert.Equal("Party", ScreenName);
        }

        [Fact]
        public void ASongRoundPicksAnUnsungSongTakesJokersAndSingsTheDuel()
        {
            // With one player per team, Return on the main screen opens the song screen.
            StartGame(1, 1);
            Press(Keys.Return);
            var song = (CScreenSong)Screen;
            Assert.Contains("teams: Ann (jokers 1) vs Ben (jokers 1)", ShownLine("teams:"));
            Assert.Contains("random only", ShownLine("options:"));
            var pick = ShownLine("pick:");
            // The second joker is refused, because UseJoker returns when the team has none left.
            // The first joker picks a different song, since the random pick skips the current song
            // while other unsung songs remain.
            song.UseJoker(0);
            song.UseJoker(0);
            Assert.Contains("teams: Ann (jokers 0) vs Ben (jokers 1)", ShownLine("teams:"));
            Assert.Equal(0, Mode.GameData.Players[0].Jokers);
            Assert.NotEqual(pick, ShownLine("pick:"));
            song.Sing();
            CBase.Graphics.Update();
            Assert.Equal("Sing", ScreenName);
            // The singers are set in team order, and the round is a normal one.
            Assert.Equal(new[] { Ids[0], Ids[1] }, CBase.Game.GetPlayers().Select(player => player.ProfileId));
            Assert.Equal(EGameMode.TR_GAMEMODE_NORMAL, CBase.Game.GetGameMode(0));
            var sung = SungSongs[0];
            ((CScreenSing)Screen).EnterPoints(5, 6);
            CBase.Graphics.Update();
            // Entering the points marks the sung song, so later random picks skip it.
            Assert.True(CBase.Songs.IsSongSung(sung));
        }

        [Fact]
        public void TheSongScreenGetsItsOptionsFromTheSource()
        {
            // Genre categories sort as Pop, Rock, Schlager, so index 1 shows the two Rock songs,
            // ids 2 and 3.
            Mode.GameData.SongSource = ESongSource.Category;
            Mode.GameData.Sorting = ESongSorting.TR_CONFIG_GENRE;
            Mode.GameData.CategoryIndex = 1;
            StartGame(1, 1);
            Press(Keys.Return);
            Assert.Equal(new[] { "Rock", "Rock" }, CBase.Songs.GetVisibleSongs().Select(song => song.Genre));
            ((CScreenSong)Screen).ChangeCategory(0);
            // The category is locked, so ChangeCategory(0) does nothing and Rock stays shown.
            Assert.Contains("category locked", ShownLine("options:"));
            Assert.Equal("Rock", CBase.Songs.GetVisibleSongs()[0].Genre);

            // The source is switched during the game. It takes effect on the next song screen,
            // which shows only playlist 0's songs.
            Mode.GameData.SongSource = ESongSource.Playlist;
            SingDuel(1, 1);
            Press(Keys.Return);
            Assert.Equal(new[] { 1, 3, 4 }, CBase.Songs.GetVisibleSongs().Select(song => song.Id).OrderBy(id => id));
        }

        [Fact]
        public void ATieCostsNoHeartAndTheSamePairSingsAgainAsADuetWhereTheSongHasOne()
        {
            // A 7 to 7 tie costs no heart and sets up a rematch. The first round is normal.
            StartGame(1, 1);
            var duel = Mode.CurrentDuel;
            SingDuel(7, 7);
            Assert.Equal(EGameMode.TR_GAMEMODE_NORMAL, CBase.Game.GetGameMode(0));
            Assert.True(Mode.GameData.IsRematch);
            Assert.Contains("Tie!", ShownLine("TextRematch"));
            // Four more ties keep the same pair singing. Each rematch is a duet where the song has
            // one.
            for (var i = 0; i < 4; i++)
            {
                SingDuel(7, 7);
                Assert.Equal(CBase.Game.GetSong(0).HasDuet ? EGameMode.TR_GAMEMODE_DUET : EGameMode.TR_GAMEMODE_NORMAL, CBase.Game.GetGameMode(0));
            }
            Assert.Same(duel, Mode.CurrentDuel);
            // After five duels both players still hold their two hearts.
            Assert.Equal(new[] { 2, 2 }, Mode.GameData.Players.Select(player => player.Hearts));
            Assert.Equal(5, Mode.GameData.NumDuelsPlayed);
        }

        [Fact]
        public void AMedleyRoundSingsMedleySongsAveragedAndRepeatsNoneUntilThePoolIsUsedUp()
        {
            // Each player's points are averaged over the medley's two songs: (100 + 0) / 2 = 50
            // and (0 + 60) / 2 = 30. The second singer scores lower and loses a heart.
            Mode.GameData.GameMode = EGameMode.TR_GAMEMODE_MEDLEY;
            Mode.GameData.NumMedleySongs = 2;
            StartGame(1, 1);
            var duel = Mode.CurrentDuel;
            SingDuel(100, 0, 0, 60);
            var first = SungSongs;
            Assert.Equal(new[] { 50, 30 }, duel.Scores);
            Assert.Equal(new[] { 2, 1 }, Mode.GameData.Players.Select(player => player.Hearts));
            SingDuel(1, 2, 1, 2);
            var all = first.Concat(SungSongs).ToArray();
            // Only songs 0–2 have a medley. The first three picks across both rounds are those
            // three, and only the fourth may repeat one.
            Assert.Equal(new[] { 0, 1, 2 }, all.Take(3).OrderBy(id => id));
            Assert.All(all, id => Assert.True(CBase.Songs.GetSongById(id).HasMedley));
        }

        [Fact]
        public void AMedleyTakesItsSongsFromThePlaylistOrCategory()
        {
            Mode.GameData.GameMode = EGameMode.TR_GAMEMODE_MEDLEY;
            Mode.GameData.NumMedleySongs = 2;
            Mode.GameData.SongSource = ESongSource.Playlist;
            StartGame(1, 1);
            SingDuel(1, 1, 1, 1);
            // Of playlist songs 1, 3 and 4, only song 1 has a medley, so both medley songs are
            // song 1.
            Assert.Equal(new[] { 1, 1 }, SungSongs);
            Mode.GameData.SongSource = ESongSource.Category;
            Mode.GameData.Sorting = ESongSorting.TR_CONFIG_ARTIST;
            Mode.GameData.CategoryIndex = 1;
            // Artist category 1 holds Mira Vale's songs, and of those only song 2 has a medley.
            // Songs is cleared first so that the next medley is drawn afresh.
            Mode.GameData.Songs.Clear();
            SingDuel(1, 1, 1, 1);
            Assert.Equal(new[] { 2, 2 }, SungSongs);
        }

        [Fact]
        public void APassGivesOneDuelForEachPlayerOfTheLargerTeam()
        {
            // Dan, Ids[3], is team 2's only player, so he sings every duel. Each of team 1's three
            // players sings exactly one duel.
            StartGame(3, 1);
            Assert.Equal(3, Mode.GameData.PassDuels.Count);
            Assert.All(Mode.GameData.PassDuels, duel => Assert.Equal(Ids[3], duel.Players[1].ProfileId));
            Assert.Equal(3, Mode.GameData.PassDuels.Select(duel => duel.Players[0]).Distinct().Count());
        }

        [Fact]
        public void NobodySingsTwoDuelsInARowWhereAnotherPlayerFits()
        {
            // Team 1's three players must cover five duels, so some of them sing twice. Escape
            // then Return leaves and re-enters the main screen, and each of the twenty loops
            // checks a fresh draw.
            StartGame(3, 5);
            for (var game = 0; game < 20; game++)
            {
                var duels = Mode.GameData.PassDuels;
                Assert.Equal(5, duels.Count);
                for (var i = 1; i < duels.Count; i++)
                    Assert.NotSame(duels[i - 1].Players[0], duels[i].Players[0]);
                Press(Keys.Escape, Keys.Return);
            }
        }

        [Fact]
        public void APlayerWhoWentOutDuringAPassIsReplacedByATeammate()
        {
            // Each player has one heart. The first singer loses 0 to 100 and is out, and the
            // second duel puts a team 2 singer out. The third duel, with DuelIndex 2, must then
            // field a team 1 player who is still in.
            StartGame(2, 3, hearts: 1);
            var first = Mode.CurrentDuel.Players[0];
            SingDuel(0, 100);
            SingDuel(100, 0);
            Assert.True(first.IsOut);
            Assert.Equal(2, Mode.GameData.DuelIndex);
            Assert.NotSame(first, Mode.CurrentDuel.Players[0]);
            Assert.False(Mode.CurrentDuel.Players[0].IsOut);
        }
    }
}
