/*
 * Sets up a shared fixture for the mode's tests. Each class deriving from CHostTest starts from a
 * reset host, with eight profiles, five songs and one playlist, and then loads the mode through
 * the host's loader, which leaves the mode's start screen current. The helpers act as a player
 * would. Press and Click send input and then call Graphics.Update. StartGame and SingDuel chain
 * these steps into whole phases of a game. Assertions read the current screen's Describe lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VocaluxeLib;
using VocaluxeLib.Menu;
using VocaluxeLib.PartyModes;
using VocaluxeLib.PartyModes.TeamSurvival;
using VocaluxeLib.Screens;
using Xunit;

namespace TeamSurvival.Tests
{
    /// <summary>Fresh host state with eight profiles, songs and a playlist, and the mode loaded as the host loads it.</summary>
    public abstract class CHostTest
    {
        protected readonly CPartyModeTeamSurvival Mode;
        protected readonly List<Guid> Ids;

        protected CHostTest()
        {
            // CBase is static, so each test begins with CBase.Reset. The fixed seed 7 makes the
            // random song picks and duel draws repeat from run to run.
            CBase.Reset();
            CBase.Game.Random = new Random(7);
            foreach (var name in new[] { "Ann", "Ben", "Cleo", "Dan", "Eve", "Fay", "Gus", "Hal" })
                CBase.Profiles.Add(name, name.ToLower() + ".png");
            Ids = CBase.Profiles.All.Select(profile => profile.ID).ToList();
            // Add numbers songs by list position. After the reset these songs get ids 0 to 4. Ids
            // 0–2 have a medley and ids 1 and 3 have a duet. The tests refer to songs by these
            // ids.
            CBase.Songs.Add("The Lanterns", "Harbour Lights", "Pop", true, false);
            CBase.Songs.Add("The Lanterns", "Paper Moon", "Pop", true, true);
            CBase.Songs.Add("Mira Vale", "Northern Sky", "Rock", true, false);
            CBase.Songs.Add("Mira Vale", "Iron Bells", "Rock", false, true);
            CBase.Songs.Add("Oskar Brandt", "Summer Train", "Schlager", false, false);
            // This is the first playlist, so its id is 0. It holds songs 1, 3 and 4.
            CBase.Playlist.Add("Party", new[] { 1, 3, 4 });
            // The plug-in dll is looked up in the folder of the mode's own assembly, under the
            // name TeamSurvival, with party mode id 3.
            Mode = (CPartyModeTeamSurvival)CPartyModeLoader.Load(Path.GetDirectoryName(typeof(CPartyModeTeamSurvival).Assembly.Location), "TeamSurvival", 3);
        }

        protected static IMenu Screen => CBase.Graphics.CurrentScreen;
        protected static string ScreenName => Screen.Describe()[0];
        protected static List<string> Shown => Screen.Describe();
        /// <summary>
        /// Single fails the test unless exactly one line contains the part.
        /// </summary>
        protected static string ShownLine(string part) => Shown.Single(line => line.Contains(part));

        protected static void Press(params Keys[] keys)
        {
            // Each key is followed by an Update, so a screen change caused by one key takes effect
            // before the next key is handled.
            foreach (var key in keys)
            {
                CBase.Graphics.HandleInput(key);
                CBase.Graphics.Update();
            }
        }

        protected static void Click(int x, int y, bool right = false)
        {
            CBase.Graphics.HandleMouse(new SMouseEvent { X = x, Y = y, LB = !right, RB = right });
            CBase.Graphics.Update();
        }

        /// <summary>Through Config with these hearts, then Songs and Names as set in GameData beforehand, to the main screen.</summary>
        protected void StartGame(int team1, int team2, int hearts = 2)
        {
            // Teams are cut from Ids in profile order. For example, StartGame(2, 1) gives Ann and
            // Ben against Cleo.
            Mode.GameData.ProfileIdsTeam1 = Ids.Take(team1).ToList();
            Mode.GameData.ProfileIdsTeam2 = Ids.Skip(team1).Take(team2).ToList();
            Mode.GameData.NumPlayerTeam1 = team1;
            Mode.GameData.NumPlayerTeam2 = team2;
            Press(Keys.Down);
            // The hearts slide starts at the default 2. It is stepped |hearts − 2| times: hearts 1
            // gives one Left, and hearts 4 gives two Right.
            Press(Enumerable.Repeat(hearts < 2 ? Keys.Left : Keys.Right, Math.Abs(hearts - 2)).ToArray());
            Press(Keys.Down, Keys.Down, Keys.Return);
            Press(Keys.Up, Keys.Up, Keys.Return);
            Press(Keys.Up, Keys.Up, Keys.Return);
            Assert.Equal("CPartyScreenTeamSurvivalMain", ScreenName);
        }

        /// <summary>Next round on the main screen, the picked song sung (unless a medley), then these points for each song.</summary>
        protected static void SingDuel(params double[] points)
        {
            // For a medley, Return leads straight to the sing screen. The as-cast then yields null
            // and Sing is skipped.
            Press(Keys.Return);
            (Screen as CScreenSong)?.Sing();
            CBase.Graphics.Update();
            // Points are read in pairs, first singer then second, one pair per song. For example,
            // (100, 0, 0, 60) is a two-song medley.
            for (var i = 0; i < points.Length; i += 2)
                ((CScreenSing)Screen).EnterPoints(points[i], points[i + 1]);
            // This last Update lets the screen change that follows LeavingHighscore take effect.
            CBase.Graphics.Update();
        }
    }
}
