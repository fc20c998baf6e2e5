using System.Collections.Generic;
using System.IO;
using System.Linq;
using VocaluxeLib;
using VocaluxeLib.Menu;
using VocaluxeLib.PartyModes;
using VocaluxeLib.PartyModes.TeamSurvival;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeamSurvival.Tests
{
    /// <summary>Fresh host state with five profiles, songs and a playlist, and the mode loaded as the host loads it.</summary>
    public abstract class CHostTest
    {
        protected readonly CPartyModeTeamSurvival Mode;

        protected CHostTest()
        {
            CBase.Reset();
            CBase.Game.Random = new System.Random(7);
            foreach (var name in new[] { "Ann", "Ben", "Cleo", "Dan", "Eve" })
                CBase.Profiles.Add(name, name.ToLower() + ".png");
            CBase.Songs.Add("The Lanterns", "Harbour Lights", "Pop", true, false);
            CBase.Songs.Add("The Lanterns", "Paper Moon", "Pop", true, true);
            CBase.Songs.Add("Mira Vale", "Northern Sky", "Rock", true, false);
            CBase.Songs.Add("Mira Vale", "Iron Bells", "Rock", false, true);
            CBase.Songs.Add("Oskar Brandt", "Summer Train", "Schlager", false, false);
            CBase.Playlist.Add("Party", new[] { 1, 3, 4 });
            Mode = (CPartyModeTeamSurvival)CPartyModeLoader.Load(Path.GetDirectoryName(typeof(CPartyModeTeamSurvival).Assembly.Location), "TeamSurvival", 3);
        }

        protected static IMenu Screen => CBase.Graphics.CurrentScreen;
        protected static string ScreenName => Screen.Describe()[0];
        protected static List<string> Shown => Screen.Describe();

        protected static void Press(params Keys[] keys)
        {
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

        protected static string ShownLine(string start) => Shown.Single(line => line.Contains(start));
    }
}
