/*
 * Runs the settings screen where the user picks how hearts are handed out, how many hearts there
 * are and how many jokers there are. OnShow rebuilds the three select slides from the current
 * GameData values. Return, Left, Right and a left click over the current selection call
 * _UpdateSlides, which writes the slide indexes back into GameData. After that, Return and the
 * left click move Back or Next, depending on which button is selected. Back, Escape and a right
 * click always return to the previous screen.
 */
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public class CPartyScreenTeamSurvivalConfig : CPartyScreenTeamSurvival
    {
        private const string _SelectSlideHeartsMode = "SelectSlideHeartsMode";
        private const string _SelectSlideNumHearts = "SelectSlideNumHearts";
        private const string _SelectSlideNumJokers = "SelectSlideNumJokers";
        private const string _ButtonNext = "ButtonNext";
        private const string _ButtonBack = "ButtonBack";

        protected override int _ScreenVersion => 1;

        public override void Init()
        {
            base.Init();

            // These names must match the keys used for _SelectSlides lookups in OnShow and
            // _UpdateSlides.
            _ThemeSelectSlides = new[] { _SelectSlideHeartsMode, _SelectSlideNumHearts, _SelectSlideNumJokers };
            _ThemeButtons = new[] { _ButtonNext, _ButtonBack };
        }

        public override bool HandleInput(SKeyEvent keyEvent)
        {
            // The base handler runs before the switch, so any slide change it makes from Left or
            // Right is already in place when _UpdateSlides reads the selection.
            base.HandleInput(keyEvent);

            // Only events whose KeyPressed is false are acted on here.
            if (!keyEvent.KeyPressed)
            {
                switch (keyEvent.Key)
                {
                    case Keys.Back:
                    case Keys.Escape:
                        _PartyMode.Back();
                        break;
                    case Keys.Return:
                        // The slides are written to GameData before leaving the screen, so the
                        // next screen sees the values shown on this one.
                        _UpdateSlides();
                        if (_Buttons[_ButtonBack].Selected)
                            _PartyMode.Back();
                        if (_Buttons[_ButtonNext].Selected)
                            _PartyMode.Next();
                        break;
                    case Keys.Left:
                    case Keys.Right:
                        _UpdateSlides();
                        break;
                }
            }

            return true;
        }

        public override bool HandleMouse(SMouseEvent mouseEvent)
        {
            base.HandleMouse(mouseEvent);

            // A left click takes effect only when the pointer is over the element that is
            // currently selected.
            if (mouseEvent.LB && _IsMouseOverCurSelection(mouseEvent))
            {
                _UpdateSlides();
                if (_Buttons[_ButtonBack].Selected)
                    _PartyMode.Back();
                if (_Buttons[_ButtonNext].Selected)
                    _PartyMode.Next();
            }
            if (mouseEvent.RB)
                _PartyMode.Back();

            return true;
        }

        public override void OnShow()
        {
            base.OnShow();

            _SelectSlides[_SelectSlideHeartsMode].Clear();
            _SelectSlides[_SelectSlideHeartsMode].AddValue(CBase.Language.Translate("TR_SCREENCONFIG_HEARTS_EQUAL", PartyModeId));
            _SelectSlides[_SelectSlideHeartsMode].AddValue(CBase.Language.Translate("TR_SCREENCONFIG_HEARTS_PERPLAYER", PartyModeId));
            // Index 0 is equal hearts and index 1 is hearts per player, the same mapping
            // _UpdateSlides reads back.
            _SelectSlides[_SelectSlideHeartsMode].Selection = _PartyMode.GameData.HeartsPerPlayer ? 1 : 0;

            _SelectSlides[_SelectSlideNumHearts].Clear();
            for (int i = 1; i <= CPartyModeTeamSurvival.MaxHearts; i++)
                _SelectSlides[_SelectSlideNumHearts].AddValue(i.ToString());
            // The value is selected by its text, and the list holds "1".."MaxHearts", so NumHearts
            // 3 selects "3" at index 2.
            _SelectSlides[_SelectSlideNumHearts].SelectedValue = _PartyMode.GameData.NumHearts.ToString();

            _SelectSlides[_SelectSlideNumJokers].Clear();
            for (int i = 0; i <= CPartyModeTeamSurvival.MaxJokers; i++)
                _SelectSlides[_SelectSlideNumJokers].AddValue(i.ToString());
            _SelectSlides[_SelectSlideNumJokers].SelectedValue = _PartyMode.GameData.NumJokers.ToString();
        }

        public override bool UpdateGame()
        {
            return true;
        }

        private void _UpdateSlides()
        {
            _PartyMode.GameData.HeartsPerPlayer = _SelectSlides[_SelectSlideHeartsMode].Selection == 1;
            // The hearts list starts at 1, so index 2 gives 3 hearts. The jokers list starts at 0,
            // so its index equals the joker count.
            _PartyMode.GameData.NumHearts = _SelectSlides[_SelectSlideNumHearts].Selection + 1;
            _PartyMode.GameData.NumJokers = _SelectSlides[_SelectSlideNumJokers].Selection;
        }
    }
}
