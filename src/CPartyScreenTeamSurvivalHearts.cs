/*
 * Shows the players of both teams in two columns and lets the user set each player's starting
 * hearts. LoadTheme clones the theme's template highlight, avatar, name and heart elements into
 * one row per possible player, then hides the templates. OnShow binds the first _NumRowsUsed rows
 * to team 1 and then team 2, and hides the remaining rows. Focus sits either on a row
 * (_SelectedRow) or on the buttons (_OnButtons). Arrow keys and clicks on hearts write a count
 * into GameData.PlayerHearts, and _UpdateRows then redraws the highlight and dims every heart
 * beyond the count returned by GetStartHearts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VocaluxeLib.Menu;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    /// <summary>
    /// Holds the cloned UI elements for one player's row and the profile that row currently shows.
    /// </summary>
    internal class CHeartsRow
    {
        public Guid ProfileId;
        public CStatic Highlight;
        public CStatic Avatar;
        public CText Name;
        public CStatic[] Hearts;
    }

    public class CPartyScreenTeamSurvivalHearts : CPartyScreenTeamSurvival
    {
        private const string _ButtonNext = "ButtonNext";
        private const string _ButtonBack = "ButtonBack";
        private const string _StaticRowHighlight = "StaticRowHighlight";
        private const string _StaticRowAvatar = "StaticRowAvatar";
        private const string _StaticHeart = "StaticHeart";
        private const string _TextRowName = "TextRowName";

        /// <summary>
        /// Layout in screen units: row 0 starts at y 260, and each later row of a team sits 70
        /// lower.
        /// </summary>
        private const float _FirstRowY = 260f;
        private const float _RowH = 70f;
        private const float _HeartSize = 46f;
        private const float _HeartSpace = 10f;
        /// <summary>
        /// Alpha factor applied to hearts at or beyond the player's count.
        /// </summary>
        private const float _LostHeartAlpha = 0.2f;

        /// <summary>
        /// Left column for team 1 and right column for team 2, indexed by team number in OnShow.
        /// </summary>
        private readonly float[] _ColumnX = new[] { 160f, 1020f };

        private List<CHeartsRow> _Rows;
        /// <summary>
        /// Number of leading _Rows entries bound to players. Row methods ignore entries at or past
        /// this index.
        /// </summary>
        private int _NumRowsUsed;
        private int _SelectedRow;
        /// <summary>
        /// True when focus is on the buttons; while it is set, no row highlight is shown.
        /// </summary>
        private bool _OnButtons;

        protected override int _ScreenVersion => 1;

        public override void Init()
        {
            base.Init();

            _ThemeButtons = new[] { _ButtonNext, _ButtonBack };
            _ThemeStatics = new[] { _StaticRowHighlight, _StaticRowAvatar, _StaticHeart };
            _ThemeTexts = new[] { _TextRowName };
        }

        public override void LoadTheme(string xmlPath)
        {
            base.LoadTheme(xmlPath);

            _Rows = new List<CHeartsRow>();
            // The number of rows is fixed at theme load as MaxPlayers, and OnShow takes rows by
            // consecutive index from this list.
            for (int i = 0; i < _PartyMode.MaxPlayers; i++)
            {
                var row = new CHeartsRow
                {
                    Highlight = CMenu.GetNewStatic(_Statics[_StaticRowHighlight]),
                    Avatar = CMenu.GetNewStatic(_Statics[_StaticRowAvatar]),
                    Name = CMenu.GetNewText(_Texts[_TextRowName]),
                    Hearts = new CStatic[CPartyModeTeamSurvival.MaxHearts]
                };

                row.Avatar.Aspect = EAspect.LetterBox;

                _AddStatic(row.Highlight);
                _AddStatic(row.Avatar);
                _AddText(row.Name);

                for (int h = 0; h < CPartyModeTeamSurvival.MaxHearts; h++)
                {
                    row.Hearts[h] = CMenu.GetNewStatic(_Statics[_StaticHeart]);
                    _AddStatic(row.Hearts[h]);
                }
                _Rows.Add(row);
            }

            // The templates serve only as sources for size, Z and colour, which _PlaceRow and
            // _UpdateRows still read, so they are hidden and only the clones appear.
            _Statics[_StaticRowHighlight].Visible = false;
            _Statics[_StaticRowAvatar].Visible = false;
            _Statics[_StaticHeart].Visible = false;
            _Texts[_TextRowName].Visible = false;
        }

        public override void OnShow()
        {
            base.OnShow();

            _NumRowsUsed = 0;
            List<Guid>[] teams = new[] { _PartyMode.GameData.ProfileIdsTeam1, _PartyMode.GameData.ProfileIdsTeam2 };

            for (int teamNr = 0; teamNr < teams.Length; teamNr++)
            {
                // Each team is capped at MaxPlayersInTeam players. Player i of a team sits at y =
                // 260 + i·70, so i = 2 lands at 400.
                for (int i = 0; i < teams[teamNr].Count && i < CPartyModeTeamSurvival.MaxPlayersInTeam; i++)
                {
                    // Rows are filled consecutively, so team 2's rows follow team 1's in _Rows,
                    // and Up and Down walk through team 1 and then team 2.
                    var row = _Rows[_NumRowsUsed++];
                    row.ProfileId = teams[teamNr][i];
                    _PlaceRow(row, _ColumnX[teamNr], _FirstRowY + i * _RowH);
                    row.Avatar.Texture = CBase.Profiles.GetAvatar(row.ProfileId);
                    row.Name.Text = CBase.Profiles.GetPlayerName(row.ProfileId);
                }
            }

            // Highlight visibility is left to _UpdateRows.
            for (int i = 0; i < _Rows.Count; i++)
            {
                bool active = i < _NumRowsUsed;
                _Rows[i].Avatar.Visible = active;
                _Rows[i].Name.Visible = active;
                foreach (var h in _Rows[i].Hearts)
                    h.Visible = active;
            }

            _SelectedRow = 0;
            _UpdateRows();
            _FocusRows();
        }

        public override bool UpdateGame()
        {
            return true;
        }

        public override bool HandleInput(SKeyEvent keyEvent)
        {
            // The base handler is not called here, so this switch does all keyboard navigation
            // itself.
            if(keyEvent.KeyPressed)
                return true;
            
            switch (keyEvent.Key)
            {
                case Keys.Back:
                case Keys.Escape:
                    _PartyMode.Back();
                    break;
                case Keys.Return:
                    // Return while on a row also moves Next.
                    if (_OnButtons && _Buttons[_ButtonBack].Selected)
                        _PartyMode.Back();
                    else
                        _PartyMode.Next();
                    break;
                case Keys.Up:
                    if (_OnButtons)
                        _FocusRows();
                    else
                        _SelectRow(_SelectedRow - 1);
                    break;
                case Keys.Down:
                    if (_OnButtons)
                        break;
                    // Down past the last used row moves focus to the buttons.
                    if(_SelectedRow + 1 < _NumRowsUsed)
                        _SelectRow(_SelectedRow + 1);
                    else
                        _FocusButtons();
                    break;
                case Keys.Left:
                case Keys.Right:
                    if (_OnButtons)
                        _SwitchButton();
                    else
                        _ChangeHearts(_SelectedRow, _GetHearts(_SelectedRow) + (keyEvent.Key == Keys.Left ? -1 : 1));
                    break;
                case Keys.Tab:
                    if (_OnButtons)
                        _SwitchButton();
                    else
                        _FocusButtons();
                    break;
            }
            return true;
        }

        public override bool HandleMouse(SMouseEvent mouseEvent)
        {
            base.HandleMouse(mouseEvent);

            // Hover handling in the base class can select a button, and this flag keeps keyboard
            // focus in line with that selection.
            if (_Buttons[_ButtonBack].Selected || _Buttons[_ButtonNext].Selected)
                _OnButtons = true;

            if (mouseEvent.LB)
            {
                for (int r = 0; r < _NumRowsUsed; r++)
                {
                    var row = _Rows[r];
                    // Hearts are tested before the highlight, so a click on a heart takes
                    // priority. Clicking heart index h sets h+1 hearts, so the third heart gives
                    // 3.
                    for (int h = 0; h < CPartyModeTeamSurvival.MaxHearts; h++)
                    {
                        if (CHelper.IsInBounds(row.Hearts[h].Rect, mouseEvent))
                        {
                            _SelectRow(r);
                            _ChangeHearts(r, h + 1);
                            return true;
                        }
                    }
                    if (CHelper.IsInBounds(row.Highlight.Rect, mouseEvent))
                    {
                        _SelectRow(r);
                        return true;
                    }
                }
                // The buttons act only when the click is over the current selection.
                if (_IsMouseOverCurSelection(mouseEvent))
                {
                    if (_Buttons[_ButtonBack].Selected)
                        _PartyMode.Back();
                    if (_Buttons[_ButtonNext].Selected)
                        _PartyMode.Next();
                }
            }
            if (mouseEvent.RB)
                _PartyMode.Back();

            return true;
        }

        /// <summary>
        /// Places a row relative to (x, y). The highlight takes the template's size, the avatar
        /// sits 8 in and is centred vertically, and the name starts 24 past the avatar's width. The
        /// hearts start 280 left of the highlight's right edge at a 56 pitch, so heart 2 is at
        /// heartX + 112.
        /// </summary>
        private void _PlaceRow(CHeartsRow row, float x, float y)
        {
            SRectF highlightRect = _Statics[_StaticRowHighlight].Rect;
            row.Highlight.MaxRect = new SRectF(x, y, highlightRect.W, highlightRect.H, highlightRect.Z);

            SRectF avatarRect = _Statics[_StaticRowAvatar].Rect;
            row.Avatar.MaxRect = new SRectF(x + 8f, y + (highlightRect.H - avatarRect.H) / 2f, avatarRect.W, avatarRect.H, avatarRect.Z);

            row.Name.X = x + avatarRect.W + 24f;
            row.Name.Y = y + (highlightRect.H - row.Name.H) / 2f;

            float heartX = x + highlightRect.W - 280f;
            for (int i = 0; i < row.Hearts.Length; i++)
            {
                row.Hearts[i].MaxRect = new SRectF(heartX + i * (_HeartSize+_HeartSpace), y + (highlightRect.H - _HeartSize) / 2f, _HeartSize, _HeartSize, _Statics[_StaticHeart].Rect.Z);
            }
        }

        private int _GetHearts(int row)
        {
            // Rows outside the used range count as 0 hearts.
            if (row < 0 || row >= _NumRowsUsed)
                return 0;

            return _PartyMode.GetStartHearts(_Rows[row].ProfileId);
        }

        private void _ChangeHearts(int row, int hearts)
        {
            if (row < 0 || row >= _NumRowsUsed)
                return;

            // The count is clamped to 1..MaxHearts, so 0 becomes 1 and MaxHearts+1 becomes
            // MaxHearts.
            hearts = Math.Max(1, Math.Min(CPartyModeTeamSurvival.MaxHearts, hearts));
            // The value is stored per profile id and overwrites any earlier value for that player.
            _PartyMode.GameData.PlayerHearts[_Rows[row].ProfileId] = hearts;
            _UpdateRows();
        }

        private void _FocusRows()
        {
            _OnButtons = false;
            _Buttons[_ButtonBack].Selected = false;
            _Buttons[_ButtonNext].Selected = false;
            _UpdateRows();
        }

        private void _FocusButtons()
        {
            _OnButtons = true;
            // Entering button focus always selects Next first.
            _SelectElement(_Buttons[_ButtonNext]);
            _UpdateRows();
        }

        private void _SwitchButton()
        {
            // Toggles between the two buttons: Next goes to Back, and any other state goes to
            // Next.
            _SelectElement(_Buttons[_Buttons[_ButtonNext].Selected ? _ButtonBack : _ButtonNext]);
        }

        private void _SelectRow(int row)
        {
            _OnButtons = false;
            _Buttons[_ButtonBack].Selected = false;
            _Buttons[_ButtonNext].Selected = false;

            // With no used rows, both buttons end up deselected and focus stays off the buttons.
            if(_NumRowsUsed == 0)
                return;

            _SelectedRow = Math.Max(0, Math.Min(_NumRowsUsed - 1, row));
            _UpdateRows();
        }

        private void _UpdateRows()
        {
            for (int r = 0; r < _NumRowsUsed; r++)
            {
                var row = _Rows[r];
                // Only the selected row shows its highlight, and no row does while the buttons
                // have focus.
                row.Highlight.Visible = r == _SelectedRow && !_OnButtons;

                int hearts = _GetHearts(r);
                var heartColor = _Statics[_StaticHeart].Color;
                for (int i = 0; i < row.Hearts.Length; i++)
                {
                    // Hearts below the count keep the template alpha, and the rest are multiplied
                    // by 0.2. With alpha 1 and 3 hearts, hearts 0–2 get alpha 1 and the rest get
                    // 0.2.
                    row.Hearts[i].Color = new SColorF(heartColor.R, heartColor.G, heartColor.B, i < hearts ? heartColor.A : heartColor.A * _LostHeartAlpha);
                }
            }
            // Unused rows lose their highlight here; their other elements were hidden in OnShow.
            for (int r = _NumRowsUsed; r < _Rows.Count; r++)
            {
                _Rows[r].Highlight.Visible = false;
            }
        }
    }
}
