/*
 * Runs the team survival overview screen shown between duels. It lays out one card per player in
 * two team columns with heart icons, highlights the two players of the current duel, and shows
 * either the next duel's details or, once the party is finished, the winning team and its
 * remaining players. LoadTheme clones the theme's template elements once into a fixed pool of
 * cards and survivor avatars. OnShow binds that pool to the current teams and takes the last
 * decided duel from GameData to start a heart-loss animation. UpdateGame then advances that
 * animation and the champion pop each frame from one shared stopwatch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public class CPartyScreenTeamSurvivalMain : CPartyScreenTeamSurvival
    {
        private const string _TextPopupReallyExit  = "TextPopupReallyExit";
        private const string _TextTeam1            = "TextTeam1";
        private const string _TextTeam2            = "TextTeam2";
        private const string _TextPass             = "TextPass";
        private const string _TextCardName         = "TextCardName";
        private const string _TextDuelName1        = "TextDuelName1";
        private const string _TextDuelName2        = "TextDuelName2";
        private const string _TextVersus           = "TextVersus";
        private const string _TextRematch          = "TextRematch";
        private const string _TextChampionLabel    = "TextChampionLabel";
        private const string _TextChampion         = "TextChampion";
        private const string _ButtonNextRound      = "ButtonNextRound";
        private const string _ButtonBack           = "ButtonBack";
        private const string _ButtonExit           = "ButtonExit";
        private const string _ButtonPopupYes       = "ButtonPopupYes";
        private const string _ButtonPopupNo        = "ButtonPopupNo";
        private const string _StaticPopupBG        = "StaticPopupBG";
        private const string _StaticCardBox        = "StaticCardBox";
        private const string _StaticCardActive     = "StaticCardActive";
        private const string _StaticCardAvatar     = "StaticCardAvatar";
        private const string _StaticHeart          = "StaticHeart";
        private const string _StaticDuelFrame1     = "StaticDuelFrame1";
        private const string _StaticDuelFrame2     = "StaticDuelFrame2";
        private const string _StaticDuelAvatar1    = "StaticDuelAvatar1";
        private const string _StaticDuelAvatar2    = "StaticDuelAvatar2";
        private const string _ParticleEffectChampion = "ParticleEffectChampion";

        /// <summary>
        /// Layout values in screen units: card i of a team sits at Y = 265 + i * 76, so the third
        /// card (i = 2) is at Y = 417.
        /// </summary>
        private const float _CardFirstY     = 265f;
        private const float _CardStep       = 76f;
        private const float _ActiveBorder   = 4f;
        private const float _HeartSize      = 32f;
        private const float _HeartSpace     = 6f;
        private const float _LostHeartAlpha = 0.18f;
        private const float _OutAlpha       = 0.35f;
        private const float _SurvivorSize   = 110f;
        private const float _SurvivorY      = 470f;
        private const float _SurvivorSpace  = 16f;
        /// <summary>
        /// Animation timings in milliseconds, measured from _AnimTimer.
        /// </summary>
        private const float _HeartLossDelay    = 400f;
        private const float _HeartLossDuration = 800f;
        private const float _ChampionPopDuration = 700f;

        /// <summary>
        /// While true, back and select act on the exit popup instead of the main buttons.
        /// </summary>
        private bool _ExitPopupVisible;
        /// <summary>
        /// Pool of MaxPlayers cards created in LoadTheme; _BuildCards assigns players in order and
        /// sets Player to null on unused cards, which _UpdateCards then hides.
        /// </summary>
        private List<CPlayerCard> _Cards;
        private List<CStatic> _Survivors;
        /// <summary>
        /// Card whose lost heart is being animated; null when there is nothing to animate or once
        /// the animation has finished.
        /// </summary>
        private CPlayerCard _LosingCard;
        /// <summary>
        /// Set to the loser's remaining heart count, which is also the index of the first heart
        /// _SetHeartAlphas dims; for example, 2 hearts left animates Hearts[2].
        /// </summary>
        private int _LostHeart;
        private bool _LosingCardOut;
        /// <summary>
        /// Unscaled champion font height taken in LoadTheme; _UpdateChampion scales from this
        /// value, so the scaling does not build up from frame to frame.
        /// </summary>
        private float _ChampionHeight;
        /// <summary>
        /// Left X of the card column, indexed by team number (0 or 1).
        /// </summary>
        private readonly float[] _CardX = { 60f, 1340f };
        /// <summary>
        /// Restarted in OnShow; both the heart-loss and the champion animations read their elapsed
        /// time from it.
        /// </summary>
        private readonly Stopwatch _AnimTimer = new Stopwatch();

        protected override int _ScreenVersion => 1;

        public override void Init()
        {
            base.Init();

            // These names are the keys later used to look up entries in _Texts, _Buttons, _Statics
            // and _ParticleEffects.
            _ThemeTexts = new[] { _TextPopupReallyExit, _TextTeam1, _TextTeam2, _TextPass, _TextCardName, _TextDuelName1, _TextDuelName2, _TextVersus, _TextRematch, _TextChampionLabel, _TextChampion };
            _ThemeButtons = new[] { _ButtonNextRound, _ButtonBack, _ButtonExit, _ButtonPopupYes, _ButtonPopupNo };
            _ThemeStatics = new[] { _StaticPopupBG, _StaticCardBox, _StaticCardActive, _StaticCardAvatar, _StaticHeart, _StaticDuelFrame1, _StaticDuelFrame2, _StaticDuelAvatar1, _StaticDuelAvatar2 };
            _ThemeParticleEffects = new[] { _ParticleEffectChampion };
        }

        public override void LoadTheme(string xmlPath)
        {
            base.LoadTheme(xmlPath);

            _Cards = new List<CPlayerCard>();
            // One card per possible player, so any team split fits without creating elements
            // later; each card gets its own copies of the template statics, the text and MaxHearts
            // hearts.
            for (int i = 0; i < _PartyMode.MaxPlayers; i++)
            {
                CPlayerCard card = new CPlayerCard
                {
                    Active = CMenu.GetNewStatic(_Statics[_StaticCardActive]),
                    Box = CMenu.GetNewStatic(_Statics[_StaticCardBox]),
                    Avatar = CMenu.GetNewStatic(_Statics[_StaticCardAvatar]),
                    Name = CMenu.GetNewText(_Texts[_TextCardName]),
                    Hearts = new CStatic[CPartyModeTeamSurvival.MaxHearts],
                    HeartRects = new SRectF[CPartyModeTeamSurvival.MaxHearts]
                };
                card.Avatar.Aspect = EAspect.LetterBox;
                _AddStatic(card.Active);
                _AddStatic(card.Box);
                _AddStatic(card.Avatar);
                _AddText(card.Name);
                for (int j = 0; j < CPartyModeTeamSurvival.MaxHearts; j++)
                {
                    card.Hearts[j] = CMenu.GetNewStatic(_Statics[_StaticHeart]);
                    _AddStatic(card.Hearts[j]);
                }
                _Cards.Add(card);
            }

            _Survivors = new List<CStatic>();
            // Only members of the winning team are shown as survivors, so MaxPlayersInTeam avatars
            // are enough.
            for (int i = 0; i < CPartyModeTeamSurvival.MaxPlayersInTeam; i++)
            {
                CStatic survivor = CMenu.GetNewStatic(_Statics[_StaticCardAvatar]);
                survivor.Aspect = EAspect.LetterBox;
                _AddStatic(survivor);
                _Survivors.Add(survivor);
            }

            // hide templates
            _Statics[_StaticCardBox].Visible = false;
            _Statics[_StaticCardActive].Visible = false;
            _Statics[_StaticCardAvatar].Visible = false;
            _Statics[_StaticHeart].Visible = false;
            _Texts[_TextCardName].Visible = false;

            _Statics[_StaticDuelAvatar1].Aspect = EAspect.LetterBox;
            _Statics[_StaticDuelAvatar2].Aspect = EAspect.LetterBox;

            // Reads the champion font height before any scaling has been applied.
            _ChampionHeight = _Texts[_TextChampion].Font.Height;
        }

        public override bool HandleInput(SKeyEvent keyEvent)
        {
            base.HandleInput(keyEvent);
            // Only events with KeyPressed false are handled; the method returns true for every
            // event.
            if (!keyEvent.KeyPressed)
                switch (keyEvent.Key)
                {
                    case Keys.Back:
                    case Keys.Escape:
                        _OnBack(); break;
                    case Keys.Enter:
                        _OnSelect(); break;
                }
            return true;
        }

        public override bool HandleMouse(SMouseEvent mouseEvent)
        {
            base.HandleMouse(mouseEvent);

            // A left click selects only when it lands on the current selection, while a right
            // click anywhere acts as back.
            if (mouseEvent.LB && _IsMouseOverCurSelection(mouseEvent))
                _OnSelect();
            if (mouseEvent.RB)
                _OnBack();

            return true;
        }

        public override void OnShow()
        {
            base.OnShow();

            // _BuildCards must run first, because _UpdateCards and _FindCard depend on the players
            // it assigns to the cards.
            _BuildCards();
            _UpdateCards();
            _UpdateDuel();

            _LosingCard = null;
            CSurvivalDuel decided = _PartyMode.GameData.LastDecidedDuel;
            // The decided duel is cleared after it is read, so the loss animation plays once and
            // not again when the screen is shown later.
            _PartyMode.GameData.LastDecidedDuel = null;
            if (decided != null)
            {
                // _FindCard returns null if the loser has no card; _UpdateHeartLoss then does
                // nothing.
                _LosingCard = _FindCard(decided.Players[decided.Loser]);
                _LostHeart = decided.Players[decided.Loser].Hearts;
                _LosingCardOut = decided.Players[decided.Loser].IsOut;
            }
            _AnimTimer.Reset();
            _AnimTimer.Start();
            // _UpdateCards has already dimmed the lost heart (and faded an out player's card);
            // calling this at t = 0 restores both to full alpha, so the loss can fade out visibly.
            _UpdateHeartLoss();

            // Back appears only before the first duel; after that it is replaced by Exit. Next
            // round is hidden once the party is finished.
            bool hasPlayed = _PartyMode.GameData.NumDuelsPlayed > 0;
            _Buttons[_ButtonBack].Visible = !hasPlayed;
            _Buttons[_ButtonExit].Visible = hasPlayed;
            _Buttons[_ButtonNextRound].Visible = !_PartyMode.IsFinished;

            _ShowPopup(false);

            if (_PartyMode.IsFinished)
                _SelectElement(_Buttons[_ButtonExit]);
            else
                _SelectElement(_Buttons[_ButtonNextRound]);
        }

        public override bool UpdateGame()
        {
            _UpdateHeartLoss();
            if (_PartyMode.IsFinished)
                _UpdateChampion();
            return true;
        }

        #region Actions

        private void _OnBack()
        {
            // Checked in order: close an open popup, return to the previous step if no duel has
            // been played, leave at once if finished, otherwise ask for confirmation.
            if (_ExitPopupVisible)
                _ShowPopup(false);
            else if (_PartyMode.GameData.NumDuelsPlayed == 0)
                _PartyMode.Back();
            else if (_PartyMode.IsFinished)
                _EndParty();
            else
                _ShowPopup(true);
        }

        private void _OnSelect()
        {
            if (_ExitPopupVisible)
            {
                if (_Buttons[_ButtonPopupYes].Selected)
                    _EndParty();
                if (_Buttons[_ButtonPopupNo].Selected)
                    _ShowPopup(false);
            }
            else
            {
                // The Visible check keeps a hidden button from acting even if it still holds the
                // selection.
                if (_Buttons[_ButtonNextRound].Selected && _Buttons[_ButtonNextRound].Visible)
                    _PartyMode.Next();
                if (_Buttons[_ButtonBack].Selected && _Buttons[_ButtonBack].Visible)
                    _PartyMode.Back();
                // The else belongs to the inner if: Exit leaves directly when the party is
                // finished and asks for confirmation otherwise.
                if (_Buttons[_ButtonExit].Selected && _Buttons[_ButtonExit].Visible)
                    if (_PartyMode.IsFinished)
                        _EndParty();
                    else
                        _ShowPopup(true);
            }
        }

        private void _EndParty()
        {
            CBase.Graphics.FadeTo(EScreen.Party);
        }

        #endregion Actions

        #region Display

        private void _ShowPopup(bool visible)
        {
            _ExitPopupVisible = visible;
            _Statics[_StaticPopupBG].Visible = _ExitPopupVisible;
            _Texts[_TextPopupReallyExit].Visible = _ExitPopupVisible;
            _Buttons[_ButtonPopupYes].Visible = _ExitPopupVisible;
            _Buttons[_ButtonPopupNo].Visible = _ExitPopupVisible;
            // Preselects No, so pressing Enter right after the popup opens does not end the party.
            if (_ExitPopupVisible)
                _SelectElement(_Buttons[_ButtonPopupNo]);
        }

        private static float _EaseOutBack(float t)
        {
            // Ease-out curve with overshoot: f(0) = 1 - 2.70158 + 1.70158 = 0, f(1) = 1, and
            // f(0.8) = 1 - 0.0216 + 0.0681 ≈ 1.047, which passes 1 before settling.
            return 1f + 2.70158f * (float)Math.Pow(t - 1f, 3) + 1.70158f * (float)Math.Pow(t - 1f, 2);
        }

        private static SColorF _WithAlpha(SColorF color, float alpha)
        {
            // Multiplies the existing alpha instead of replacing it, so a template alpha of 0.8
            // with factor 0.35 gives 0.28.
            return new SColorF(color.R, color.G, color.B, color.A * alpha);
        }

        private string _GetTeamName(int team)
        {
            // Team indices are zero-based, so team 0 is shown with the number 1.
            return CBase.Language.Translate("TR_TEAM", PartyModeId) + " " + (team + 1);
        }

        private CPlayerCard _FindCard(CSurvivalPlayer player)
        {
            // Matches by reference and returns null when no card holds the player.
            foreach (CPlayerCard card in _Cards)
                if (card.Player == player)
                    return card;
            return null;
        }

        private void _BuildCards()
        {
            int cardNr = 0;
            // Team 0 fills the first cards and team 1 continues from cardNr; the cardNr bound
            // stops the loop if there are more players than cards.
            for (int team = 0; team < CPartyModeTeamSurvival.TeamCount; team++)
            {
                List<CSurvivalPlayer> players = _PartyMode.GetTeam(team);
                for (int i = 0; i < players.Count && cardNr < _Cards.Count; i++)
                {
                    CPlayerCard card = _Cards[cardNr++];
                    card.Player = players[i];

                    SRectF boxRect = _Statics[_StaticCardBox].Rect;
                    // Y uses i within the team, so both columns start at _CardFirstY; team 1's
                    // second player (i = 1) gets X = 1340, Y = 341.
                    SRectF cardRect = new SRectF(_CardX[team], _CardFirstY + (i * _CardStep), boxRect.W, boxRect.H, boxRect.Z);
                    card.Box.MaxRect = cardRect;
                    // The highlight is the card rect grown by _ActiveBorder on every side, for
                    // example W + 8.
                    card.Active.MaxRect = new SRectF(cardRect.X - _ActiveBorder, cardRect.Y - _ActiveBorder,
                        cardRect.W + (2f * _ActiveBorder), cardRect.H + (2f * _ActiveBorder), _Statics[_StaticCardActive].Rect.Z);

                    SRectF avatarRect = _Statics[_StaticCardAvatar].Rect;
                    // The avatar is inset 6 from the card's left edge and centred vertically.
                    card.Avatar.MaxRect = new SRectF(cardRect.X + 6f, cardRect.Y + (cardRect.H - avatarRect.H) / 2f, avatarRect.W, avatarRect.H, avatarRect.Z);
                    card.Avatar.Texture = CBase.Profiles.GetAvatar(card.Player.ProfileId);
                    card.Name.Text = CBase.Profiles.GetPlayerName(card.Player.ProfileId);
                    card.Name.X = cardRect.X + avatarRect.W + 18f;
                    card.Name.Y = cardRect.Y + (cardRect.H - card.Name.H) / 2f;
                    card.Name.W = cardRect.W - avatarRect.W - 30 - 190;

                    // Hearts are right-aligned: with StartHearts = 3 the first heart begins 3 * 38
                    // + 10 = 124 left of the card's right edge. Rects are computed for all
                    // MaxHearts, but _UpdateCards shows only the first StartHearts.
                    float heartX = cardRect.X + cardRect.W - 10f - card.Player.StartHearts * (_HeartSize + _HeartSpace);
                    for (int j = 0; j < card.Hearts.Length; j++)
                    {
                        card.HeartRects[j] = new SRectF(heartX + j * (_HeartSize + _HeartSpace), cardRect.Y + (cardRect.H - _HeartSize) / 2f,
                            _HeartSize, _HeartSize, _Statics[_StaticHeart].Rect.Z);
                        // HeartRects keeps the base rects so that animations can restore them
                        // afterwards.
                        card.Hearts[j].MaxRect = card.HeartRects[j];
                    }
                }
            }

            // Clearing leftover cards from a previous, larger layout lets _UpdateCards hide them.
            for (int i = cardNr; i < _Cards.Count; i++)
                _Cards[i].Player = null;
        }

        private void _UpdateCards()
        {
            CSurvivalDuel currentDuel = _PartyMode.CurrentDuel;

            foreach (CPlayerCard card in _Cards)
            {
                bool filled = card.Player != null;
                card.Box.Visible = filled;
                card.Avatar.Visible = filled;
                card.Name.Visible = filled;
                // The highlight frame appears only around the two players of the current duel.
                card.Active.Visible = filled && currentDuel != null
                    && (currentDuel.Players[0] == card.Player || currentDuel.Players[1] == card.Player);

                for (int i = 0; i < card.Hearts.Length; i++)
                    card.Hearts[i].Visible = filled && i < card.Player.StartHearts;

                if (filled)
                {
                    // Players who are out are drawn at _OutAlpha (0.35).
                    _SetCardAlpha(card, card.Player.IsOut ? _OutAlpha : 1f);
                    _SetHeartAlphas(card, card.Player.Hearts);
                }
            }

            for (int team = 0; team < CPartyModeTeamSurvival.TeamCount; team++)
            {
                CText text = _Texts[team == 0 ? _TextTeam1 : _TextTeam2];
                text.Text = _GetTeamName(team);
                // Player colours are indexed from 1, so team 0 uses colour 1.
                text.Color = CBase.Themes.GetPlayerColor(team + 1);
            }
        }

        private void _SetCardAlpha(CPlayerCard card, float alpha)
        {
            card.Box.Color = _WithAlpha(_Statics[_StaticCardBox].Color, alpha);
            card.Avatar.Color = _WithAlpha(_Statics[_StaticCardAvatar].Color, alpha);
            card.Name.Color = _WithAlpha(_Texts[_TextCardName].Color, alpha);
        }

        private void _SetHeartAlphas(CPlayerCard card, int hearts)
        {
            for (int i = 0; i < card.Hearts.Length; i++)
            {
                // Resetting MaxRect undoes any enlarged rect left over from the loss animation.
                card.Hearts[i].MaxRect = card.HeartRects[i];
                card.Hearts[i].Color = _WithAlpha(_Statics[_StaticHeart].Color, (i < hearts) ? 1f : _LostHeartAlpha);
            }
        }

        /// <summary>Fly-away loss animation of the heart, that was just lost.</summary>
        private void _UpdateHeartLoss()
        {
            // Stops when nothing is animating and guards the heart index against the Hearts array.
            if (_LosingCard == null || _LostHeart < 0 || _LostHeart >= _LosingCard.Hearts.Length)
                return;

            // t stays 0 for the first 400 ms and rises linearly to 1 at 1200 ms; at 800 ms, t =
            // 0.5.
            float t = Math.Max(0f, Math.Min(1f, (_AnimTimer.ElapsedMilliseconds - _HeartLossDelay) / _HeartLossDuration));

            CStatic heart = _LosingCard.Hearts[_LostHeart];
            SRectF rect = _LosingCard.HeartRects[_LostHeart];
            float scale = 1f + t;
            float size = rect.W * scale;
            // At t = 0.5 a 32-unit heart grows to 48 and shifts by -8 on each axis, so it stays
            // centred.
            heart.MaxRect = new SRectF(rect.X + (rect.W - size) / 2f, rect.Y + (rect.H - size) / 2f, size, size, rect.Z);
            // Ends at alpha 0.18, which matches _LostHeartAlpha, so the heart settles into the
            // same look as the other lost hearts.
            heart.Color = _WithAlpha(_Statics[_StaticHeart].Color, 1f - 0.82f * t);
            if (_LosingCardOut)
                _SetCardAlpha(_LosingCard, 1f - 0.65f * t);

            if (t >= 1f)
            {
                // Restores the base size; the colour stays dimmed, and clearing _LosingCard makes
                // later calls return at once.
                heart.MaxRect = rect;
                _LosingCard = null;
            }
        }

        private void _UpdateDuel()
        {
            bool finished = _PartyMode.IsFinished;
            CSurvivalDuel duel = _PartyMode.CurrentDuel;
            // The duel panel is shown only while the party is running and a current duel exists.
            bool hasDuel = !finished && duel != null;

            _Statics[_StaticDuelFrame1].Visible = hasDuel;
            _Statics[_StaticDuelFrame2].Visible = hasDuel;
            _Statics[_StaticDuelAvatar1].Visible = hasDuel;
            _Statics[_StaticDuelAvatar2].Visible = hasDuel;
            _Texts[_TextDuelName1].Visible = hasDuel;
            _Texts[_TextDuelName2].Visible = hasDuel;
            _Texts[_TextVersus].Visible = hasDuel;
            _Texts[_TextPass].Visible = hasDuel;
            _Texts[_TextRematch].Visible = hasDuel && _PartyMode.GameData.IsRematch;
            if (hasDuel)
            {
                _Statics[_StaticDuelFrame1].Color = CBase.Themes.GetPlayerColor(1);
                _Statics[_StaticDuelFrame2].Color = CBase.Themes.GetPlayerColor(2);
                _Statics[_StaticDuelAvatar1].Texture = CBase.Profiles.GetAvatar(duel.Players[0].ProfileId);
                _Statics[_StaticDuelAvatar2].Texture = CBase.Profiles.GetAvatar(duel.Players[1].ProfileId);
                _Texts[_TextDuelName1].Text = CBase.Profiles.GetPlayerName(duel.Players[0].ProfileId);
                _Texts[_TextDuelName2].Text = CBase.Profiles.GetPlayerName(duel.Players[1].ProfileId);
                // Joins the translated pass label and PassNr with the translated duel label and a
                // one-based position; DuelIndex 2 of 5 duels shows "3 / 5".
                _Texts[_TextPass].Text = CBase.Language.Translate("TR_SCREENMAIN_PASS", PartyModeId) + " " + _PartyMode.GameData.PassNr
                    + "   ·   " + CBase.Language.Translate("TR_SCREENMAIN_DUEL", PartyModeId) + " " + (_PartyMode.GameData.DuelIndex + 1)
                    + " / " + _PartyMode.GameData.PassDuels.Count;
            }

            _Texts[_TextChampionLabel].Visible = finished;
            _Texts[_TextChampion].Visible = finished;
            _ParticleEffects[_ParticleEffectChampion].Visible = finished;

            // Stays empty unless the party is finished, so the loop below then hides every
            // survivor avatar.
            List<CSurvivalPlayer> survivors = new List<CSurvivalPlayer>();
            if (finished)
            {
                _Texts[_TextChampion].Text = _GetTeamName(_PartyMode.GameData.WinnerTeam);
                foreach (CSurvivalPlayer survivor in _PartyMode.GetTeam(_PartyMode.GameData.WinnerTeam))
                    if (!survivor.IsOut)
                        survivors.Add(survivor);
            }

            // Centres the row: n avatars take n * 110 + (n - 1) * 16, so with a render width of
            // 1280 and 3 survivors X starts at (1280 - 330 - 32) / 2 = 459.
            float survivorX = (CBase.Settings.GetRenderW() - survivors.Count * _SurvivorSize - (survivors.Count - 1) * _SurvivorSpace) / 2f;
            for (int i = 0; i < _Survivors.Count; i++)
            {
                _Survivors[i].Visible = (i < survivors.Count);
                if (i >= survivors.Count)
                    continue;

                _Survivors[i].Texture = CBase.Profiles.GetAvatar(survivors[i].ProfileId);
                _Survivors[i].MaxRect = new SRectF(survivorX, _SurvivorY, _SurvivorSize, _SurvivorSize, _Statics[_StaticCardAvatar].Rect.Z);
                survivorX += _SurvivorSize + _SurvivorSpace;
            }
        }

        /// <summary>Pop-grow of the champion team name.</summary>
        private void _UpdateChampion()
        {
            long ms = _AnimTimer.ElapsedMilliseconds;
            float scale;
            // For the first 700 ms the scale grows from 0.3 to 1 along _EaseOutBack, briefly
            // overshooting to about 1.03. After that it pulses by ±3% with a period of about 1.43
            // s.
            if (ms < _ChampionPopDuration)
                scale = 0.3f + 0.7f * _EaseOutBack(ms / _ChampionPopDuration);
            else
                scale = 1f + 0.03f * (float)Math.Sin((ms - _ChampionPopDuration) / 1000.0 * Math.PI * 1.4);

            _Texts[_TextChampion].Font.Height = _ChampionHeight * scale;
        }

        #endregion Display
    }
}
