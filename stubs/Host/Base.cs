// Stand-in of the host (the karaoke game): its static services and basic types, only what the
// party mode calls, doing plain work on data that the example and the tests fill.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VocaluxeLib.Game;
using VocaluxeLib.Menu;
using VocaluxeLib.Profile;
using VocaluxeLib.Songs;

namespace VocaluxeLib
{
    public struct SRectF
    {
        public float X, Y, W, H, Z;

        public SRectF(float x, float y, float w, float h, float z)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
            Z = z;
        }
    }

    public struct SColorF
    {
        public float R, G, B, A;

        public SColorF(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }

    public struct SKeyEvent
    {
        public Keys Key;
        /// <summary>True for a typed character, false for a key event.</summary>
        public bool KeyPressed;
    }

    public struct SMouseEvent
    {
        public int X, Y;
        public bool LB, RB;
    }

    public static class CHelper
    {
        public static bool IsInBounds(SRectF rect, SMouseEvent mouse)
        {
            return mouse.X >= rect.X && mouse.X <= rect.X + rect.W && mouse.Y >= rect.Y && mouse.Y <= rect.Y + rect.H;
        }
    }

    public enum EAspect { Stretch, LetterBox }

    public enum EScreen { Song, Sing, Party, PartyMode }

    public enum EOffOn { TR_CONFIG_OFF, TR_CONFIG_ON }

    public enum ESongSorting { TR_CONFIG_NONE, TR_CONFIG_ARTIST, TR_CONFIG_GENRE }

    /// <summary>Every song here can be sung alone, so NoDuets hides none.</summary>
    public enum EDuetOptions { All, NoDuets }

    public enum EGameMode { TR_GAMEMODE_NORMAL, TR_GAMEMODE_SHORTSONG, TR_GAMEMODE_DUET, TR_GAMEMODE_MEDLEY }

    public static class CListExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = CBase.Game.GetRandom(i + 1);
                var temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }

    public static class CBase
    {
        public static CConfig Config;
        public static CGraphics Graphics;
        public static CSongs Songs;
        public static CGame Game;
        public static CProfiles Profiles;
        public static CLanguage Language;
        public static CThemes Themes;
        public static CSettings Settings;
        public static CPlaylists Playlist;

        static CBase()
        {
            Reset();
        }

        /// <summary>Fresh, empty host state.</summary>
        public static void Reset()
        {
            Config = new CConfig();
            Graphics = new CGraphics();
            Songs = new CSongs();
            Game = new CGame();
            Profiles = new CProfiles();
            Language = new CLanguage();
            Themes = new CThemes();
            Settings = new CSettings();
            Playlist = new CPlaylists();
        }
    }

    public class CConfig
    {
        public int MaxNumMics = 4;
        public ESongSorting SongSorting = ESongSorting.TR_CONFIG_ARTIST;
        public EOffOn IgnoreArticles = EOffOn.TR_CONFIG_ON;
        public EOffOn Tabs = EOffOn.TR_CONFIG_OFF;
        public string Language = "English";

        public int GetMaxNumMics() => MaxNumMics;
        public ESongSorting GetSongSorting() => SongSorting;
        public EOffOn GetIgnoreArticles() => IgnoreArticles;
        public EOffOn GetTabs() => Tabs;
    }

    public class CSettings
    {
        public int RenderW = 1920;

        public int GetRenderW() => RenderW;
    }

    public class CThemes
    {
        public SColorF[] PlayerColors = { new SColorF(0.2f, 0.5f, 1f, 1f), new SColorF(1f, 0.3f, 0.2f, 1f) };

        /// <summary>playerNr counts from 1.</summary>
        public SColorF GetPlayerColor(int playerNr) => PlayerColors[(playerNr - 1) % PlayerColors.Length];
    }

    /// <summary>The strings of each party mode, read from lines "KEY=text".</summary>
    public class CLanguage
    {
        private readonly Dictionary<int, Dictionary<string, string>> _Strings = new Dictionary<int, Dictionary<string, string>>();

        public void Load(int partyModeId, string file)
        {
            _Strings[partyModeId] = File.ReadAllLines(file).Where(line => line.Contains("="))
                                        .ToDictionary(line => line.Substring(0, line.IndexOf('=')).Trim(), line => line.Substring(line.IndexOf('=') + 1).Trim());
        }

        public string Translate(string key, int partyModeId)
        {
            return _Strings.TryGetValue(partyModeId, out var strings) && strings.TryGetValue(key, out var text) ? text : key;
        }
    }

    /// <summary>The screens and the host loop: FadeTo only records the next screen, Update shows it.</summary>
    public class CGraphics
    {
        private readonly Dictionary<EScreen, IMenu> _Screens = new Dictionary<EScreen, IMenu>();
        private IMenu _Next;

        public IMenu CurrentScreen { get; private set; }

        public void AddScreen(EScreen name, IMenu screen) => _Screens[name] = screen;
        public IMenu GetScreen(EScreen screen) => _Screens[screen];
        public void FadeTo(IMenu screen) => _Next = screen;
        public void FadeTo(EScreen screen) => _Next = GetScreen(screen);

        public void HandleInput(Keys key) => CurrentScreen.HandleInput(new SKeyEvent { Key = key });
        public void HandleMouse(SMouseEvent mouseEvent) => CurrentScreen.HandleMouse(mouseEvent);

        /// <summary>One frame: the current screen's update, then the pending screen is shown and made current.</summary>
        public void Update()
        {
            CurrentScreen?.UpdateGame();
            while (_Next != null)
            {
                CurrentScreen = _Next;
                _Next = null;
                CurrentScreen.OnShow();
            }
        }
    }
}

namespace VocaluxeLib.Profile
{
    public class CProfile
    {
        public Guid ID = Guid.NewGuid();
        public string PlayerName;
        public string Avatar;
    }

    public class CProfiles
    {
        public readonly List<CProfile> All = new List<CProfile>();

        public CProfile Add(string name, string avatar)
        {
            var profile = new CProfile { PlayerName = name, Avatar = avatar };
            All.Add(profile);
            return profile;
        }

        public string GetPlayerName(Guid id, int playerNr = 0)
        {
            return All.FirstOrDefault(profile => profile.ID == id)?.PlayerName ?? "Player " + (playerNr + 1);
        }

        public string GetAvatar(Guid id) => All.FirstOrDefault(profile => profile.ID == id)?.Avatar;
    }
}

namespace VocaluxeLib.Game
{
    /// <summary>A game player slot; in a finished round it also holds the points.</summary>
    public struct SPlayer
    {
        public Guid ProfileId;
        public double Points;
    }

    public class CPoints
    {
        private readonly List<SPlayer[]> _Rounds;

        public CPoints(List<SPlayer[]> rounds)
        {
            _Rounds = rounds;
        }

        public int NumRounds => _Rounds.Count;

        public SPlayer[] GetPlayer(int round, int numPlayers) => _Rounds[round].Take(numPlayers).ToArray();
    }

    /// <summary>The round being set up and sung: its player slots, songs with their modes, and points.</summary>
    public class CGame
    {
        public Random Random = new Random();
        private SPlayer[] _Players = new SPlayer[0];
        private readonly List<CSong> _Songs = new List<CSong>();
        private readonly List<EGameMode> _Modes = new List<EGameMode>();
        private readonly List<SPlayer[]> _Rounds = new List<SPlayer[]>();

        public void Reset() => _Rounds.Clear();

        public void ClearSongs()
        {
            _Songs.Clear();
            _Modes.Clear();
        }

        public void SetNumPlayer(int numPlayers) => _Players = new SPlayer[numPlayers];
        public SPlayer[] GetPlayers() => _Players;

        public void AddSong(int songId, EGameMode mode)
        {
            _Songs.Add(CBase.Songs.GetSongById(songId));
            _Modes.Add(mode);
        }

        public int GetNumSongs() => _Songs.Count;
        public CSong GetSong(int songNr) => _Songs[songNr];
        public EGameMode GetGameMode(int songNr) => _Modes[songNr];

        /// <summary>Ends a round with these points, one for each player slot.</summary>
        public void AddRound(params double[] points)
        {
            _Rounds.Add(_Players.Select((player, i) => new SPlayer { ProfileId = player.ProfileId, Points = points[i] }).ToArray());
        }

        public CPoints GetPoints() => new CPoints(_Rounds);
        public int GetRandom(int max) => Random.Next(max);
    }
}
