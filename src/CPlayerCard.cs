/*
 * Holds one survival player together with the statics, text and heart rectangles that draw its
 * card.
 */
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    internal class CPlayerCard
    {
        public CSurvivalPlayer Player;
        public CStatic Active;
        public CStatic Box;
        public CStatic Avatar;
        public CText Name;
        public CStatic[] Hearts;
        public SRectF[] HeartRects;
    }
}
