/*
 * Base for the team survival screens: after base initialization, it exposes the party mode cast to
 * CPartyModeTeamSurvival.
 */
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public abstract class CPartyScreenTeamSurvival: CMenuParty
    {
        protected new CPartyModeTeamSurvival _PartyMode;

        public override void Init()
        {
            base.Init();
            _PartyMode = (CPartyModeTeamSurvival)base._PartyMode;
        }
    }
}
