/*
 * One pairing, holding a player and a rounded average score per team index. Loser stays -1 until a
 * duel is decided.
 */
namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public class CSurvivalDuel
    {
        public CSurvivalPlayer[] Players = new CSurvivalPlayer[CPartyModeTeamSurvival.TeamCount];
        public int[] Scores = new int[CPartyModeTeamSurvival.TeamCount];
        public int Loser = -1;
    }
}
