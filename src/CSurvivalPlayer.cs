/*
 * Roster entry holding the team index, remaining hearts and jokers, and decided duels this pass. A
 * player is out at zero hearts or fewer.
 */
using System;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public class CSurvivalPlayer
    {
        public Guid ProfileId;
        public int Team;
        public int StartHearts;
        public int Hearts;
        public int Jokers;
        public int DuelsInPass;

        public bool IsOut
        {
            get { return Hearts <= 0; }
        }
    }
}
