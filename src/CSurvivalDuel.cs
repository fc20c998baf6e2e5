namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public class CSurvivalDuel
    {
        public CSurvivalPlayer[] Players = new CSurvivalPlayer[2];
        public int[] Scores = new int[2];
        /// <summary>
        /// Team index of the loser; stays -1 until a duel ends without a tie.
        /// </summary>
        public int Loser = -1;
    }
}
