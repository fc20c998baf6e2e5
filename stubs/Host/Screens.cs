// Stand-in of the host's own screens that a party mode leaves to: song selection, singing (points
// are typed in, nothing is sung), and the party screens, which are only placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VocaluxeLib.Menu;
using VocaluxeLib.PartyModes;
using VocaluxeLib.Songs;

namespace VocaluxeLib.Screens
{
    /// <summary>A host screen with nothing to do here.</summary>
    public class CScreenPlaceholder : IMenu
    {
        private readonly string _Name;

        public CScreenPlaceholder(string name)
        {
            _Name = name;
        }

        public void OnShow() { }
        public bool HandleInput(SKeyEvent keyEvent) => false;
        public bool HandleMouse(SMouseEvent mouseEvent) => false;
        public bool UpdateGame() => true;
        public List<string> Describe() => new List<string> { _Name };
    }

    /// <summary>
    /// Song selection with the party mode's options: sorting, tabs and category, playlist filter and search,
    /// a random pick of a song not yet sung in the party, jokers, and singing the chosen song.
    /// </summary>
    public class CScreenSong : IMenu
    {
        private readonly CPartyMode _PartyMode;
        private SScreenSongOptions _Options;
        private CSong _Song;

        public CScreenSong(CPartyMode partyMode)
        {
            _PartyMode = partyMode;
        }

        public void OnShow()
        {
            _Options = _PartyMode.GetScreenSongOptions();
            _Song = null;
            _Sort();
            if (_Options.Selection.SelectNextRandomSong)
                _PickRandom();
        }

        private void _Sort()
        {
            var sorting = _Options.Sorting;
            CBase.Songs.SortSongs(sorting.SongSorting, sorting.Tabs, sorting.IgnoreArticles, sorting.SearchActive ? sorting.SearchString : string.Empty,
                                  sorting.DuetOptions, sorting.FilterPlaylistId);
            CBase.Songs.SetCategory(_Options.Selection.CategoryIndex);
        }

        private void _Select(CSong song)
        {
            _Song = song;
            _PartyMode.OnSongChange(CBase.Songs.GetVisibleSongs().IndexOf(song), ref _Options);
        }

        /// <summary>Picks another visible song not sung yet; when all are sung, their marks are cleared first.</summary>
        private void _PickRandom()
        {
            var visible = CBase.Songs.GetVisibleSongs();
            if (visible.Count == 0)
                return;
            if (visible.All(song => CBase.Songs.IsSongSung(song.Id)))
                CBase.Songs.ResetSongSung(CBase.Songs.GetCurrentCategoryIndex());
            var songs = visible.Where(song => !CBase.Songs.IsSongSung(song.Id) && song != _Song).ToList();
            _Select(songs.Count > 0 ? songs[CBase.Game.GetRandom(songs.Count)] : _Song);
        }

        public void Sing()
        {
            if (_Song != null)
                _PartyMode.SongSelected(_Song.Id);
        }

        /// <summary>teamNr counts from 0.</summary>
        public void UseJoker(int teamNr)
        {
            var jokers = _Options.Selection.NumJokers;
            if (jokers == null || teamNr < 0 || teamNr >= jokers.Length || jokers[teamNr] <= 0)
                return;
            _PartyMode.JokerUsed(teamNr);
            _Options = _PartyMode.GetScreenSongOptions();
            _PickRandom();
        }

        public void SelectSong(int songId)
        {
            var song = CBase.Songs.GetVisibleSongs().FirstOrDefault(visible => visible.Id == songId);
            if (!_Options.Selection.RandomOnly && song != null)
                _Select(song);
        }

        public void ChangeCategory(int categoryIndex)
        {
            if (!_Options.Selection.CategoryChangeAllowed)
                return;
            CBase.Songs.SetCategory(categoryIndex);
            _Song = null;
            _PartyMode.OnCategoryChange(CBase.Songs.GetCurrentCategoryIndex(), ref _Options);
            if (_Options.Selection.SelectNextRandomSong)
                _PickRandom();
        }

        public void Search(string searchString)
        {
            _PartyMode.SetSearchString(searchString, searchString.Length > 0);
            _Options = _PartyMode.GetScreenSongOptions();
            _Sort();
        }

        public bool HandleInput(SKeyEvent keyEvent)
        {
            if (!keyEvent.KeyPressed && keyEvent.Key == Keys.Return)
                Sing();
            return true;
        }

        public bool HandleMouse(SMouseEvent mouseEvent) => false;
        public bool UpdateGame() => true;

        public List<string> Describe()
        {
            var selection = _Options.Selection;
            var sorting = _Options.Sorting;
            var lines = new List<string>
                {
                    "Song",
                    "  options: sorting " + sorting.SongSorting + ", tabs " + sorting.Tabs + ", category " + CBase.Songs.GetCurrentCategoryIndex()
                    + ", playlist filter " + sorting.FilterPlaylistId + ", search \"" + (sorting.SearchActive ? sorting.SearchString : "") + "\""
                    + (selection.RandomOnly ? ", random only" : "") + (selection.CategoryChangeAllowed ? ", category change allowed" : ", category locked")
                };
            if (selection.PartyMode && selection.TeamNames != null)
                lines.Add("  teams: " + string.Join(" vs ", selection.TeamNames.Select((name, team) => name + " (jokers " + selection.NumJokers[team] + ")")));
            lines.AddRange(CBase.Songs.GetVisibleCategories().Select((name, i) => "  category " + i + " " + name));
            lines.AddRange(CBase.Songs.GetVisibleSongs().Select(song => "  song " + song + (CBase.Songs.IsSongSung(song.Id) ? " (sung)" : "")));
            lines.Add("  pick: " + (_Song?.ToString() ?? "none"));
            return lines;
        }
    }

    /// <summary>
    /// Singing the round's songs: the points of both players are typed in for each song in turn; after the
    /// last song the mode's LeavingHighscore is called (the score screens are left out).
    /// </summary>
    public class CScreenSing : IMenu
    {
        private readonly CPartyMode _PartyMode;

        public CScreenSing(CPartyMode partyMode)
        {
            _PartyMode = partyMode;
        }

        public void OnShow() { }

        public void EnterPoints(params double[] points)
        {
            if (CBase.Game.GetPoints().NumRounds < CBase.Game.GetNumSongs())
                CBase.Game.AddRound(points);
            if (CBase.Game.GetPoints().NumRounds >= CBase.Game.GetNumSongs())
                _PartyMode.LeavingHighscore();
        }

        public bool HandleInput(SKeyEvent keyEvent) => false;
        public bool HandleMouse(SMouseEvent mouseEvent) => false;
        public bool UpdateGame() => true;

        public List<string> Describe()
        {
            var game = CBase.Game;
            var points = game.GetPoints();
            var lines = new List<string> { "Sing", "  singers: " + string.Join(" vs ", game.GetPlayers().Select((player, i) => CBase.Profiles.GetPlayerName(player.ProfileId, i))) };
            for (var i = 0; i < game.GetNumSongs(); i++)
            {
                lines.Add("  round " + (i + 1) + ": " + game.GetSong(i) + " " + game.GetGameMode(i) + (i < points.NumRounds
                              ? " points " + string.Join(" : ", points.GetPlayer(i, game.GetPlayers().Length).Select(player => player.Points.ToString(CultureInfo.InvariantCulture)))
                              : ""));
            }
            return lines;
        }
    }
}
