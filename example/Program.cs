// The host's part, as the karaoke game would play it: fills the host stand-in from a library file,
// loads the party mode from its folder, hands each typed command to the current screen and prints
// what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using VocaluxeLib;
using VocaluxeLib.PartyModes;
using VocaluxeLib.Screens;

/// <summary>
/// Reads the library file into the host, loads the party mode and then runs one frame and prints
/// the screen for each command read from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Exactly two arguments are needed; any other count prints the usage and exits with code 2
        // before anything is loaded.
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: Example.exe <library file> <party mode folder>");
            return 2;
        }
        // Lines starting with "#" are skipped and the rest are split on ";" with the first field
        // naming the kind; a blank line becomes the single field "" and, like any unknown kind,
        // adds nothing.
        foreach (var fields in File.ReadAllLines(args[0]).Where(line => !line.StartsWith("#")).Select(line => line.Split(';')))
        {
            if (fields[0] == "profile")
                CBase.Profiles.Add(fields[1], fields[2]);
            else if (fields[0] == "song")
                CBase.Songs.Add(fields[1], fields[2], fields[3], fields[4].Contains("medley"), fields[4].Contains("duet"));
            else if (fields[0] == "playlist")
                CBase.Playlist.Add(fields[1], fields[2].Split(',').Select(int.Parse));
        }
        CPartyModeLoader.Load(args[1], "TeamSurvival", 0);
        // Shows the first screen before any command is read.
        _Print();

        string line;
        // The loop ends at end of input or on "quit", and both paths return 0.
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces give no empty words, and a blank line is skipped without running a
            // frame.
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            // At most one of these is non-null, and the guarded cases below apply only on that
            // screen; on other screens their words fall through to default.
            var song = CBase.Graphics.CurrentScreen as CScreenSong;
            var sing = CBase.Graphics.CurrentScreen as CScreenSing;
            // Parses word i with the invariant culture; a missing word throws
            // IndexOutOfRangeException.
            int Number(int i) => int.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "click":
                case "rclick":
                    // One case covers both words, e.g. "click 100 200" sends X 100, Y 200 with
                    // only LB set.
                    CBase.Graphics.HandleMouse(new SMouseEvent { X = Number(1), Y = Number(2), LB = words[0] == "click", RB = words[0] == "rclick" });
                    break;
                case "wait":
                    // The frame after the sleep lets time-based screen logic see the elapsed
                    // milliseconds.
                    Thread.Sleep(Number(1));
                    break;
                case "sing" when song != null:
                    song.Sing();
                    break;
                case "joker" when song != null:
                    // Jokers are numbered from 1 on the command line, so "joker 1" passes 0.
                    song.UseJoker(Number(1) - 1);
                    break;
                case "song" when song != null:
                    song.SelectSong(Number(1));
                    break;
                case "category" when song != null:
                    song.ChangeCategory(Number(1));
                    break;
                case "search" when song != null:
                    // Trimming first makes the line start with "search", so the cut keeps the rest
                    // with its inner spaces, e.g. "search  abba gold" gives "abba gold".
                    song.Search(line.Trim().Substring("search".Length).Trim());
                    break;
                case "points" when sing != null:
                    sing.EnterPoints(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                default:
                    // The name is matched ignoring case, so "return" gives Keys.Return;
                    // Enum.TryParse also accepts a plain number such as "13".
                    if (Enum.TryParse(words[0], true, out Keys key))
                        CBase.Graphics.HandleInput(key);
                    else
                        Console.WriteLine("? " + line + " (not a command here)");
                    break;
            }
            // The frame shows any screen that the command asked to fade to, so the printout
            // already lists the new screen.
            CBase.Graphics.Update();
            _Print();
        }
        return 0;
    }

    private static void _Print()
    {
        // The blank line after each listing separates one frame's output from the next.
        Console.WriteLine(string.Join(Environment.NewLine, CBase.Graphics.CurrentScreen.Describe()));
        Console.WriteLine();
    }
}
