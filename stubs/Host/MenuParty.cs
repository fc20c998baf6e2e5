// Stand-in of the host's two setup screens that party modes build on: choosing the teams' players
// and choosing the song options.
using System;
using System.Collections.Generic;
using System.Linq;
using VocaluxeLib.Songs;

namespace VocaluxeLib.Menu
{
    /// <summary>
    /// The players of each team: choose a team and a profile, then Add puts the profile into that team (out of any
    /// other) and Remove takes it out. The team sizes follow. Next goes on only when every team holds between the
    /// mode's MinPlayersPerTeam and MaxPlayersPerTeam players.
    /// </summary>
    public abstract class CMenuPartyNameSelection : CMenuParty
    {
        private const string _SelectSlideTeam = "SelectSlideTeam";
        private const string _SelectSlideProfile = "SelectSlideProfile";
        private const string _ButtonAdd = "ButtonAdd";
        private const string _ButtonRemove = "ButtonRemove";
        private const string _ButtonNext = "ButtonNext";
        private const string _ButtonBack = "ButtonBack";
        private const string _TextTeams = "TextTeams";

        protected List<Guid>[] _TeamList = new List<Guid>[0];
        protected int[] _NumPlayerTeams = new int[0];

        public abstract void Back();
        public abstract void Next();

        public override void Init()
        {
            base.Init();
            _ThemeSelectSlides = new[] { _SelectSlideTeam, _SelectSlideProfile };
            _ThemeButtons = new[] { _ButtonAdd, _ButtonRemove, _ButtonNext, _ButtonBack };
            _ThemeTexts = new[] { _TextTeams };
        }

        public override void OnShow()
        {
            base.OnShow();
            _SelectSlides[_SelectSlideProfile].Clear();
            foreach (var profile in CBase.Profiles.All)
                _SelectSlides[_SelectSlideProfile].AddValue(profile.PlayerName);
        }

        public void SetPartyModeData(int numTeams, int numPlayers, int[] playersPerTeam)
        {
            _NumPlayerTeams = (int[])playersPerTeam.Clone();
            _TeamList = Enumerable.Range(0, numTeams).Select(team => new List<Guid>()).ToArray();
            _SelectSlides[_SelectSlideTeam].Clear();
            for (var team = 1; team <= numTeams; team++)
                _SelectSlides[_SelectSlideTeam].AddValue(team.ToString());
            _UpdateTeams();
        }

        public void SetPartyModeProfiles(List<Guid>[] profileIds)
        {
            for (var team = 0; team < _TeamList.Length && team < profileIds.Length; team++)
                _TeamList[team] = new List<Guid>(profileIds[team]);
            _UpdateTeams();
        }

        public override bool HandleInput(SKeyEvent keyEvent)
        {
            base.HandleInput(keyEvent);
            if (!keyEvent.KeyPressed && (keyEvent.Key == Keys.Back || keyEvent.Key == Keys.Escape))
                Back();
            if (!keyEvent.KeyPressed && keyEvent.Key == Keys.Return)
                _Activate();
            return true;
        }

        public override bool HandleMouse(SMouseEvent mouseEvent)
        {
            base.HandleMouse(mouseEvent);
            if (mouseEvent.LB && _IsMouseOverCurSelection(mouseEvent))
                _Activate();
            if (mouseEvent.RB)
                Back();
            return true;
        }

        private void _Activate()
        {
            var team = _SelectSlides[_SelectSlideTeam].Selection;
            var profile = _SelectSlides[_SelectSlideProfile].Selection;
            if ((_Buttons[_ButtonAdd].Selected || _Buttons[_ButtonRemove].Selected) && team >= 0 && profile >= 0)
            {
                var profileId = CBase.Profiles.All[profile].ID;
                foreach (var list in _TeamList)
                    list.Remove(profileId);
                if (_Buttons[_ButtonAdd].Selected)
                    _TeamList[team].Add(profileId);
                for (var i = 0; i < _TeamList.Length; i++)
                    _NumPlayerTeams[i] = _TeamList[i].Count;
                _UpdateTeams();
            }
            if (_Buttons[_ButtonNext].Selected && _TeamList.All(list => list.Count >= _PartyMode.MinPlayersPerTeam && list.Count <= _PartyMode.MaxPlayersPerTeam))
                Next();
            if (_Buttons[_ButtonBack].Selected)
                Back();
        }

        private void _UpdateTeams()
        {
            _Texts[_TextTeams].Text = string.Join("  |  ", _TeamList.Select((list, team) =>
                (team + 1) + ": " + string.Join(", ", list.Select(profileId => CBase.Profiles.GetPlayerName(profileId)))));
        }
    }

    /// <summary>
    /// The song options, one select slide each: source, sorting, category of that sorting, playlist, song mode
    /// (of AllowedSongModes) and number of medley songs. The slides show the fields on show and write into them
    /// when changed.
    /// </summary>
    public abstract class CMenuPartySongSelection : CMenuParty
    {
        private const string _SelectSlideSource = "SelectSlideSource";
        private const string _SelectSlideSorting = "SelectSlideSorting";
        private const string _SelectSlideCategory = "SelectSlideCategory";
        private const string _SelectSlidePlaylist = "SelectSlidePlaylist";
        private const string _SelectSlideSongMode = "SelectSlideSongMode";
        private const string _SelectSlideNumMedleySongs = "SelectSlideNumMedleySongs";
        private const string _ButtonNext = "ButtonNext";
        private const string _ButtonBack = "ButtonBack";
        private const int _MaxMedleySongs = 10;

        public ESongSource Source;
        public ESongSorting Sorting;
        public int Category;
        public int Playlist;
        public EGameMode SongMode;
        public int NumMedleySongs;
        public EGameMode[] AllowedSongModes;

        public abstract void Back();
        public abstract void Next();

        public override void Init()
        {
            base.Init();
            _ThemeSelectSlides = new[] { _SelectSlideSource, _SelectSlideSorting, _SelectSlideCategory, _SelectSlidePlaylist, _SelectSlideSongMode, _SelectSlideNumMedleySongs };
            _ThemeButtons = new[] { _ButtonNext, _ButtonBack };
        }

        protected virtual void _SetAllowedOptions()
        {
            AllowedSongModes = (EGameMode[])Enum.GetValues(typeof(EGameMode));
        }

        private void _Fill<T>(string slide, IEnumerable<T> values, int selection)
        {
            _SelectSlides[slide].Clear();
            foreach (var value in values)
                _SelectSlides[slide].AddValue(value.ToString());
            _SelectSlides[slide].Selection = selection;
        }

        public override void OnShow()
        {
            base.OnShow();
            _SetAllowedOptions();
            _Fill(_SelectSlideSource, Enum.GetValues(typeof(ESongSource)).Cast<ESongSource>(), (int)Source);
            _Fill(_SelectSlideSorting, Enum.GetValues(typeof(ESongSorting)).Cast<ESongSorting>(), (int)Sorting);
            _Fill(_SelectSlideCategory, CBase.Songs.GetCategories(Sorting), Category);
            _Fill(_SelectSlidePlaylist, CBase.Playlist.All.Select(playlist => playlist.Name), Playlist);
            _Fill(_SelectSlideSongMode, AllowedSongModes, Array.IndexOf(AllowedSongModes, SongMode));
            _Fill(_SelectSlideNumMedleySongs, Enumerable.Range(1, _MaxMedleySongs), NumMedleySongs - 1);
            _ReadSlides();
        }

        private void _ReadSlides()
        {
            Source = (ESongSource)_SelectSlides[_SelectSlideSource].Selection;
            if (Sorting != (ESongSorting)_SelectSlides[_SelectSlideSorting].Selection)
            {
                Sorting = (ESongSorting)_SelectSlides[_SelectSlideSorting].Selection;
                _Fill(_SelectSlideCategory, CBase.Songs.GetCategories(Sorting), 0);
            }
            Category = Math.Max(0, _SelectSlides[_SelectSlideCategory].Selection);
            Playlist = Math.Max(0, _SelectSlides[_SelectSlidePlaylist].Selection);
            SongMode = AllowedSongModes[_SelectSlides[_SelectSlideSongMode].Selection];
            NumMedleySongs = _SelectSlides[_SelectSlideNumMedleySongs].Selection + 1;
        }

        public override bool HandleInput(SKeyEvent keyEvent)
        {
            base.HandleInput(keyEvent);
            if (keyEvent.KeyPressed)
                return true;
            _ReadSlides();
            if (keyEvent.Key == Keys.Back || keyEvent.Key == Keys.Escape || (keyEvent.Key == Keys.Return && _Buttons[_ButtonBack].Selected))
                Back();
            else if (keyEvent.Key == Keys.Return && _Buttons[_ButtonNext].Selected)
                Next();
            return true;
        }

        public override bool HandleMouse(SMouseEvent mouseEvent)
        {
            base.HandleMouse(mouseEvent);
            _ReadSlides();
            if (mouseEvent.RB || (mouseEvent.LB && _IsMouseOverCurSelection(mouseEvent) && _Buttons[_ButtonBack].Selected))
                Back();
            else if (mouseEvent.LB && _IsMouseOverCurSelection(mouseEvent) && _Buttons[_ButtonNext].Selected)
                Next();
            return true;
        }
    }
}
