// Stand-in of the host's party-mode library: the base class of a party mode, the options it hands
// the song screen, and the host's loader that creates a mode and its screens from the plug-in's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using VocaluxeLib.Menu;
using VocaluxeLib.Screens;

namespace VocaluxeLib.PartyModes
{
    public struct SScreenSongOptions
    {
        public SSelectionOptions Selection;
        public SSortingOptions Sorting;
    }

    public struct SSelectionOptions
    {
        public bool PartyMode;
        public bool RandomOnly;
        public bool CategoryChangeAllowed;
        public bool SelectNextRandomSong;
        public int SongIndex;
        public int CategoryIndex;
        public int[] NumJokers;
        public string[] TeamNames;
    }

    public struct SSortingOptions
    {
        public ESongSorting SongSorting;
        public EOffOn Tabs;
        public EOffOn IgnoreArticles;
        public string SearchString;
        public bool SearchActive;
        public EDuetOptions DuetOptions;
        public int FilterPlaylistId;
    }

    public abstract class CPartyMode
    {
        public readonly int ID;
        protected SScreenSongOptions _ScreenSongOptions;
        /// <summary>The mode's screens, by their class name.</summary>
        protected readonly Dictionary<string, IMenu> _Screens = new Dictionary<string, IMenu>();

        protected CPartyMode(int id)
        {
            ID = id;
        }

        public void AddScreen(CMenuParty screen) => _Screens[screen.GetType().Name] = screen;

        public virtual bool Init() => true;

        public abstract void SetDefaults();
        public abstract void UpdateGame();
        public abstract int MinMics { get; }
        public abstract int MaxMics { get; }
        public abstract int MinPlayers { get; }
        public abstract int MaxPlayers { get; }
        public abstract int MinTeams { get; }
        public abstract int MaxTeams { get; }
        public abstract int MinPlayersPerTeam { get; }
        public abstract int MaxPlayersPerTeam { get; }

        public abstract IMenu GetStartScreen();
        public abstract SScreenSongOptions GetScreenSongOptions();
        public abstract void OnSongChange(int songIndex, ref SScreenSongOptions screenSongOptions);
        public abstract void OnCategoryChange(int categoryIndex, ref SScreenSongOptions screenSongOptions);
        public abstract void SetSearchString(string searchString, bool visible);
        public abstract void JokerUsed(int teamNr);
        public abstract void SongSelected(int songId);
        public abstract void LeavingHighscore();
    }

    /// <summary>The host's loading of a party mode plug-in.</summary>
    public static class CPartyModeLoader
    {
        /// <summary>
        /// Loads folder/name.dll, creates its mode with the id, its strings and its screens with their themes,
        /// then starts the mode on its start screen. A mode that needs more mics than configured is refused.
        /// </summary>
        public static CPartyMode Load(string folder, string name, int id)
        {
            var assembly = Assembly.LoadFrom(Path.Combine(folder, name + ".dll"));
            var types = assembly.GetTypes().Where(type => !type.IsAbstract).ToList();
            var mode = (CPartyMode)Activator.CreateInstance(types.Single(type => typeof(CPartyMode).IsAssignableFrom(type)), id);
            if (mode.MinMics > CBase.Config.GetMaxNumMics())
                throw new InvalidOperationException(name + " needs " + mode.MinMics + " mics, " + CBase.Config.GetMaxNumMics() + " are configured");

            CBase.Language.Load(id, Path.Combine(folder, "Languages", CBase.Config.Language + ".txt"));
            foreach (var type in types.Where(type => typeof(CMenuParty).IsAssignableFrom(type)))
            {
                var screen = (CMenuParty)Activator.CreateInstance(type);
                screen.AssignPartyMode(mode);
                mode.AddScreen(screen);
                screen.Init();
                screen.LoadTheme(Path.Combine(folder, "Themes", type.Name + ".xml"));
            }
            CBase.Graphics.AddScreen(EScreen.Song, new CScreenSong(mode));
            CBase.Graphics.AddScreen(EScreen.Sing, new CScreenSing(mode));
            CBase.Graphics.AddScreen(EScreen.Party, new CScreenPlaceholder("Party"));
            CBase.Graphics.AddScreen(EScreen.PartyMode, new CScreenPlaceholder("PartyMode"));

            if (!mode.Init())
                throw new InvalidOperationException(name + " did not start");
            CBase.Graphics.FadeTo(mode.GetStartScreen());
            CBase.Graphics.Update();
            return mode;
        }
    }
}
