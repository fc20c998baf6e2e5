/*
 * Handles the name-selection step of team survival by keeping the generic two-team selection base
 * in step with the profile lists and team sizes in GameData. On show, stored lists are trimmed to
 * the configured team sizes before the sizes and profiles are handed to the base. Back and Next
 * both write the selection back. Next also sets each team size to the number of profiles actually
 * chosen before moving on.
 */
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public class CPartyScreenTeamSurvivalNames : CMenuPartyNameSelection
    {
        /// <summary>
        /// Hides the base field with a typed reference that Init sets by casting; the other members
        /// use it, so Init must run first.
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
            base.OnShow();

            // Remove players, which are more than needed
            while (_PartyMode.GameData.ProfileIdsTeam1.Count > _PartyMode.GameData.NumPlayerTeam1)
                _PartyMode.GameData.ProfileIdsTeam1.RemoveAt(_PartyMode.GameData.ProfileIdsTeam1.Count - 1);
            // Trimming from the end keeps the earliest chosen profiles.
            while (_PartyMode.GameData.ProfileIdsTeam2.Count > _PartyMode.GameData.NumPlayerTeam2)
                _PartyMode.GameData.ProfileIdsTeam2.RemoveAt(_PartyMode.GameData.ProfileIdsTeam2.Count - 1);

            // The total player count is the sum of both team sizes, passed along with the per-team
            // sizes.
            SetPartyModeData(CPartyModeTeamSurvival.TeamCount, _PartyMode.GameData.NumPlayerTeam1 + _PartyMode.GameData.NumPlayerTeam2,
                new[] { _PartyMode.GameData.NumPlayerTeam1, _PartyMode.GameData.NumPlayerTeam2 });

            SetPartyModeProfiles(new[] { _PartyMode.GameData.ProfileIdsTeam1, _PartyMode.GameData.ProfileIdsTeam2 });
        }

        public override void Back()
        {
            _SaveTeams();
            _PartyMode.Back();
        }

        public override void Next()
        {
            _SaveTeams();
            // A team left with fewer profiles than configured shrinks its size to what was
            // actually chosen.
            _PartyMode.GameData.NumPlayerTeam1 = _PartyMode.GameData.ProfileIdsTeam1.Count;
            _PartyMode.GameData.NumPlayerTeam2 = _PartyMode.GameData.ProfileIdsTeam2.Count;
            _PartyMode.Next();
        }

        /// <summary>Writes the selected profile ids back into the party mode.</summary>
        private void _SaveTeams()
        {
            // Writes back only when the base holds exactly TeamCount entries; otherwise the stored
            // values stay unchanged.
            if (_TeamList.Length == CPartyModeTeamSurvival.TeamCount)
            {
                _PartyMode.GameData.ProfileIdsTeam1 = _TeamList[0];
                _PartyMode.GameData.ProfileIdsTeam2 = _TeamList[1];
            }
            if (_NumPlayerTeams.Length == CPartyModeTeamSurvival.TeamCount)
            {
                _PartyMode.GameData.NumPlayerTeam1 = _NumPlayerTeams[0];
                _PartyMode.GameData.NumPlayerTeam2 = _NumPlayerTeams[1];
            }
        }
    }
}
