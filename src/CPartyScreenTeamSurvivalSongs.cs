/*
 * Handles the song-selection step of team survival. It copies the saved song settings from
 * GameData into the base selection's properties before base.OnShow, and copies them back on both
 * Back and Next, so choices persist when moving between steps. It also limits the selectable song
 * modes to normal, short song and medley.
 */
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    internal class CPartyScreenTeamSurvivalSongs : CMenuPartySongSelection
    {
        /// <summary>
        /// Typed view of the base party mode, set by the cast in Init; Init must run before the
        /// other members.
        /// </summary>
        private new CPartyModeTeamSurvival _PartyMode;

        protected override int _ScreenVersion => 1;

        public override void Init()
        {
            base.Init();
            _PartyMode = (CPartyModeTeamSurvival)base._PartyMode;
        }

        public override void OnShow()
        {
            // Assigned before base.OnShow runs, so the base starts from the saved values.
            Source = _PartyMode.GameData.SongSource;
            Sorting = _PartyMode.GameData.Sorting;
            Category = _PartyMode.GameData.CategoryIndex;
            Playlist = _PartyMode.GameData.PlaylistId;
            SongMode = _PartyMode.GameData.GameMode;
            NumMedleySongs = _PartyMode.GameData.NumMedleySongs;
            base.OnShow();
        }

        public override void Back()
        {
            _SaveConfig();
            _PartyMode.Back();
        }

        public override void Next()
        {
            _SaveConfig();
            _PartyMode.Next();
        }

        /// <summary>
        /// Returns true without calling the base update.
        /// </summary>
        public override bool UpdateGame()
        {
            return true;
        }

        protected override void _SetAllowedOptions()
        {
            base._SetAllowedOptions();
            // Set after the base call, so it replaces whatever song modes the base allowed.
            AllowedSongModes = new[] { EGameMode.TR_GAMEMODE_NORMAL, EGameMode.TR_GAMEMODE_SHORTSONG, EGameMode.TR_GAMEMODE_MEDLEY };
        }

        private void _SaveConfig()
        {
            // Called on both Back and Next, so the choices are kept even when the player goes back
            // a step.
            _PartyMode.GameData.SongSource = Source;
            _PartyMode.GameData.Sorting = Sorting;
            _PartyMode.GameData.CategoryIndex = Category;
            _PartyMode.GameData.PlaylistId = Playlist;
            _PartyMode.GameData.GameMode = SongMode;
            _PartyMode.GameData.NumMedleySongs = NumMedleySongs;
        }
    }
}
