/*
 * Runs a two-team elimination game made of one-on-one duels. Each decided duel costs the loser a
 * heart, and a team wins once every member of the other team has no hearts left. Next and Back
 * move a private stage through the config, songs, names and optional hearts screens, then loop
 * between the main screen, song choice or medley, and singing. GameData holds the shared state:
 * the roster, the current pass of duels, the index of the active duel and a shuffled medley song
 * queue. After each singing stage, _UpdateScores averages the round points, applies the result and
 * moves to the next duel, building a new pass when the current one is used up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VocaluxeLib.Game;
using VocaluxeLib.Menu;
using VocaluxeLib.Songs;

namespace VocaluxeLib.PartyModes.TeamSurvival
{
    public sealed class CPartyModeTeamSurvival : CPartyMode
    {
        /// <summary>
        /// Teams are indexed as 0 and 1 directly in several places, and the other team is computed
        /// as 1 - teamNr, so the logic relies on this being 2.
        /// </summary>
        public const int TeamCount = 2;
        public const int MaxHearts = 5;
        public const int MaxJokers = 3;
        public const int MaxPlayersInTeam = 8;

        // Data
        public struct SData
        {
            /// <summary>
            /// When true, the Names stage leads to the hearts screen, and start hearts are read
            /// from PlayerHearts per profile instead of NumHearts.
            /// </summary>
            public bool HeartsPerPlayer;
            public int NumHearts;
            public int NumJokers;
            public Dictionary<Guid, int> PlayerHearts;

            public int NumPlayerTeam1;
            public int NumPlayerTeam2;
            /// <summary>
            /// _StartGame turns ProfileIdsTeam1 into team 0 and ProfileIdsTeam2 into team 1, in
            /// list order.
            /// </summary>
            public List<Guid> ProfileIdsTeam1;
            public List<Guid> ProfileIdsTeam2;

            public ESongSource SongSource;
            public ESongSorting Sorting;
            public int CategoryIndex;
            public int PlaylistId;

            public EGameMode GameMode;
            public int NumMedleySongs;

            public List<CSurvivalPlayer> Players;
            /// <summary>
            /// Pairings for the current pass. The count equals the size of the larger team still in
            /// the game when the pass started.
            /// </summary>
            public List<CSurvivalDuel> PassDuels;
            /// <summary>
            /// Incremented by _StartPass, so it is 1 during the first pass of a game.
            /// </summary>
            public int PassNr;
            public int DuelIndex;
            public int NumDuelsPlayed;
            /// <summary>
            /// Set after a tied duel. DuelIndex is then not advanced, so the same pairing sings
            /// again, in duet mode where the song allows it.
            /// </summary>
            public bool IsRematch;
            public CSurvivalDuel LastDecidedDuel;

            /// <summary>
            /// Stays -1 while the game runs, and IsFinished tests it.
            /// </summary>
            public int WinnerTeam;

            /// <summary>
            /// Medley song queue, consumed from the front and refilled and reshuffled by
            /// _UpdateSongList when empty.
            /// </summary>
            public List<int> Songs;
        }

        /// <summary>
        /// GameData is a field rather than a property, so members of this struct can be assigned in
        /// place, as _StartGame and _UpdateScores do.
        /// </summary>
        public SData GameData;

        // Internal stuff
        private enum EStage: int
        {
            Config,
            Songs,
            Names,
            Hearts,
            Main,
            SongSelection,
            Singing,
            MedleySinging
        }

        /// <summary>
        /// Selects the screen that _GetNextScreen returns after each Next or Back.
        /// </summary>
        private EStage _Stage;

        public override int MinMics
        {
            get { return 2; }
        }

        public override int MaxMics
        {
            get { return CBase.Config.GetMaxNumMics(); }
        }

        public override int MinPlayers
        {
            get { return 2; }
        }

        public override int MaxPlayers
        {
            get { return TeamCount * MaxPlayersInTeam; }
        }

        public override int MinTeams
        {
            get { return TeamCount; }
        }

        public override int MaxTeams
        {
            get { return TeamCount; }
        }

        public override int MinPlayersPerTeam
        {
            get { return 1; }
        }

        public override int MaxPlayersPerTeam
        {
            get { return MaxPlayersInTeam; }
        }

        /// <summary>
        /// Sets song screen options for party play. The joker counts and team names set here are
        /// replaced per duel by _PrepareSongSelection.
        /// </summary>
        public CPartyModeTeamSurvival(int id) : base(id)
        {
            _ScreenSongOptions.Selection.RandomOnly = false;
            _ScreenSongOptions.Selection.PartyMode = true;
            _ScreenSongOptions.Selection.CategoryChangeAllowed = true;

            _ScreenSongOptions.Selection.NumJokers = new[] { 1, 1 };
            _ScreenSongOptions.Selection.TeamNames = new[] { "foo", "bar" }; // dummy values

            _ScreenSongOptions.Sorting.SearchString = string.Empty;
            _ScreenSongOptions.Sorting.SearchActive = false;
            _ScreenSongOptions.Sorting.DuetOptions = EDuetOptions.NoDuets;
            _ScreenSongOptions.Sorting.FilterPlaylistId = -1;

            GameData = new SData
                {
                    HeartsPerPlayer = false,
                    NumHearts = 2,
                    NumJokers = 1,
                    PlayerHearts = new Dictionary<Guid, int>(),

                    NumPlayerTeam1 = 2,
                    NumPlayerTeam2 = 2,
                    ProfileIdsTeam1 = new List<Guid>(),
                    ProfileIdsTeam2 = new List<Guid>(),

                    Sorting = CBase.Config.GetSongSorting(),
                    SongSource = ESongSource.AllSongs,
                    PlaylistId = 0,
                    CategoryIndex = 0,

                    GameMode = EGameMode.TR_GAMEMODE_NORMAL,
                    NumMedleySongs = 5,

                    Players = new List<CSurvivalPlayer>(),
                    PassDuels = new List<CSurvivalDuel>(),

                    WinnerTeam = -1,

                    Songs = new List<int>()
                };
        }

        /// <summary>
        /// Returns to the config stage and reloads sorting from the config. Tabs are switched on
        /// only when the config enables them and a sorting other than none is active.
        /// </summary>
        public override void SetDefaults()
        {
            _Stage = EStage.Config;

            _ScreenSongOptions.Sorting.IgnoreArticles = CBase.Config.GetIgnoreArticles();
            _ScreenSongOptions.Sorting.SongSorting = CBase.Config.GetSongSorting();
            _ScreenSongOptions.Sorting.Tabs = EOffOn.TR_CONFIG_OFF;
            _ScreenSongOptions.Selection.SongIndex = -1;
            _ScreenSongOptions.Selection.CategoryIndex = -1;

            if (CBase.Config.GetTabs() == EOffOn.TR_CONFIG_ON && _ScreenSongOptions.Sorting.SongSorting != ESongSorting.TR_CONFIG_NONE)
                _ScreenSongOptions.Sorting.Tabs = EOffOn.TR_CONFIG_ON;
        }

        public override bool Init()
        {
            if (!base.Init())
                return false;

            // Defaults are applied only after base initialization succeeds, and Init returns false
            // otherwise.
            SetDefaults();
            return true;
        }

        public override void UpdateGame()
        {
        }

        public bool IsFinished
        {
            get { return GameData.WinnerTeam >= 0; }
        }

        /// <summary>
        /// Null when the game is finished or DuelIndex has run past the pass. Next ignores a
        /// Main-stage call in that case.
        /// </summary>
        public CSurvivalDuel CurrentDuel
        {
            get
            {
                if (IsFinished || GameData.DuelIndex >= GameData.PassDuels.Count)
                    return null;
                return GameData.PassDuels[GameData.DuelIndex];
            }
        }

        public List<CSurvivalPlayer> GetTeam(int team)
        {
            // Builds a new list on each call, keeping the order of GameData.Players.
            return (from player in GameData.Players where player.Team == team select player).ToList();
        }

        /// <summary>
        /// With HeartsPerPlayer false, or with no entry for the profile, every player gets
        /// NumHearts, which is 2 by default.
        /// </summary>
        public int GetStartHearts(Guid profileId)
        {
            if (GameData.HeartsPerPlayer && GameData.PlayerHearts.TryGetValue(profileId, out int hearts))
                return hearts;
            return GameData.NumHearts;
        }

        /// <summary>
        /// Party screens are looked up in _Screens by class name. Both singing stages share the
        /// sing screen.
        /// </summary>
        private IMenu _GetNextScreen()
        {
            switch (_Stage)
            {
                case EStage.Config:
                    return _Screens["CPartyScreenTeamSurvivalConfig"];
                case EStage.Songs:
                    return _Screens["CPartyScreenTeamSurvivalSongs"];
                case EStage.Names:
                    return _Screens["CPartyScreenTeamSurvivalNames"];
                case EStage.Hearts:
                    return _Screens["CPartyScreenTeamSurvivalHearts"];
                case EStage.Main:
                    return _Screens["CPartyScreenTeamSurvivalMain"];
                case EStage.SongSelection:
                    return CBase.Graphics.GetScreen(EScreen.Song);
                case EStage.Singing:
                case EStage.MedleySinging:
                    return CBase.Graphics.GetScreen(EScreen.Sing);
                default:
                    throw new ArgumentException("Invalid stage: " + _Stage);
            }
        }

        private void _FadeToScreen()
        {
            CBase.Graphics.FadeTo(_GetNextScreen());
        }

        public void Next()
        {
            // Each case only changes the stage; the fade at the end then shows the screen for the
            // new stage.
            switch (_Stage)
            {
                case EStage.Config:
                    _Stage = EStage.Songs;
                    break;
                case EStage.Songs:
                    _Stage = EStage.Names;
                    break;
                case EStage.Names:
                    // Without per-player hearts, the hearts screen is skipped and _StartGame sets
                    // the stage to Main itself.
                    if (GameData.HeartsPerPlayer)
                        _Stage = EStage.Hearts;
                    else
                        _StartGame();
                    break;
                case EStage.Hearts:
                    _StartGame();
                    break;
                case EStage.Main:
                    if (CurrentDuel == null)
                        return;
                    // Medley rounds pick their songs from the queue, so they skip the song
                    // selection screen.
                    if (GameData.GameMode == EGameMode.TR_GAMEMODE_MEDLEY)
                    {
                        _Stage = EStage.MedleySinging;
                        _PrepareMedleyRound();
                    }
                    else
                    {
                        _Stage = EStage.SongSelection;
                        _PrepareSongSelection();
                    }
                    break;
                case EStage.SongSelection:
                    _Stage = EStage.Singing;
                    break;
                case EStage.Singing:
                case EStage.MedleySinging:
                    // Scores are applied after the stage switches back, so the main screen shows
                    // the updated hearts and duel.
                    _Stage = EStage.Main;
                    _UpdateScores();
                    break;
                default:
                    throw new ArgumentException("Invalid stage: " + _Stage);
            }
            _FadeToScreen();
        }

        public void Back()
        {
            switch (_Stage)
            {
                // Leaving the first screen exits to the party mode selection, and there is no
                // stage to fade to.
                case EStage.Config:
                    CBase.Graphics.FadeTo(EScreen.PartyMode);
                    return;
                case EStage.Songs:
                    _Stage = EStage.Config;
                    break;
                case EStage.Names:
                    _Stage = EStage.Songs;
                    break;
                case EStage.Hearts:
                    _Stage = EStage.Names;
                    break;
                case EStage.Main:
                    // Going back from Main returns to roster or hearts setup. Moving forward again
                    // runs _StartGame, which rebuilds players and duels.
                    _Stage = GameData.HeartsPerPlayer ? EStage.Hearts : EStage.Names;
                    break;
                default:
                    throw new ArgumentException("Invalid stage: " + _Stage);
            }
            _FadeToScreen();
        }

        // Callbacks which are provided to the renderers
        public override IMenu GetStartScreen()
        {
            return _Screens["CPartyScreenTeamSurvivalConfig"];
        }

        public override SScreenSongOptions GetScreenSongOptions()
        {
            return _ScreenSongOptions;
        }

        /// <summary>
        /// Once the screen reports a real song index, the pending random pick is cleared so another
        /// one is not triggered.
        /// </summary>
        public override void OnSongChange(int songIndex, ref SScreenSongOptions screenSongOptions)
        {
            if (_ScreenSongOptions.Selection.SelectNextRandomSong && songIndex != -1)
                _ScreenSongOptions.Selection.SelectNextRandomSong = false;

            _ScreenSongOptions.Selection.SongIndex = songIndex;
            screenSongOptions = _ScreenSongOptions;
        }

        public override void OnCategoryChange(int categoryIndex, ref SScreenSongOptions screenSongOptions)
        {
            // Opening a category, or any change without tabs, requests a random song and allows
            // only random picks. Going back to the tab overview with tabs on clears the song and
            // lifts that limit.
            if (categoryIndex != -1 || CBase.Config.GetTabs() == EOffOn.TR_CONFIG_OFF)
            {
                _ScreenSongOptions.Selection.SelectNextRandomSong = true;
                _ScreenSongOptions.Selection.RandomOnly = true;
            }
            else
            {
                _ScreenSongOptions.Selection.SongIndex = -1;
                _ScreenSongOptions.Selection.RandomOnly = false;
            }
            _ScreenSongOptions.Selection.CategoryIndex = categoryIndex;

            screenSongOptions = _ScreenSongOptions;
        }

        public override void SetSearchString(string searchString, bool visible)
        {
            _ScreenSongOptions.Sorting.SearchString = searchString;
            _ScreenSongOptions.Sorting.SearchActive = visible;
        }

        /// <summary>
        /// Team numbers outside the joker array are ignored. The duel player's joker count does not
        /// go below zero, though the screen counter is decremented regardless. After a joker, only
        /// random picks are allowed and the category is locked.
        /// </summary>
        public override void JokerUsed(int teamNr)
        {
            if (_ScreenSongOptions.Selection.NumJokers == null || teamNr >= _ScreenSongOptions.Selection.NumJokers.Length)
                return;

            var duel = CurrentDuel;
            if (duel != null && duel.Players[teamNr].Jokers > 0)
                duel.Players[teamNr].Jokers--;

            _ScreenSongOptions.Selection.NumJokers[teamNr]--;
            _ScreenSongOptions.Selection.RandomOnly = true;
            _ScreenSongOptions.Selection.CategoryChangeAllowed = false;
        }

        public override void SongSelected(int songId)
        {
            // Sets up a one-song round for the current duel. Next then moves from SongSelection to
            // Singing and fades to the sing screen.
            _PrepareRound(new[] { songId });
            Next();
        }

        public override void LeavingHighscore()
        {
            // Every song of the finished round is marked as sung before Next moves to Main and
            // scores the duel.
            for (var i = 0; i < CBase.Game.GetNumSongs(); i++)
                CBase.Songs.AddPartySongSung(CBase.Game.GetSong(i).Id);
            Next();
        }

        // Internal stuff
        private void _StartGame()
        {
            // The stage is set directly to Main; the caller's Next then fades to the main screen.
            _Stage = EStage.Main;

            CBase.Songs.ResetSongSung(-1);

            // Each player gets their start hearts, both as StartHearts and as current Hearts, and
            // the same NumJokers.
            GameData.Players = new List<CSurvivalPlayer>();
            var teams = new[] { GameData.ProfileIdsTeam1, GameData.ProfileIdsTeam2 };
            for (var teamNr = 0; teamNr < TeamCount; teamNr++)
            {
                foreach (var profileId in teams[teamNr])
                {
                    var startHearts = GetStartHearts(profileId);
                    GameData.Players.Add(
                        new CSurvivalPlayer { ProfileId = profileId, Team = teamNr, StartHearts = startHearts, Hearts = startHearts, Jokers = GameData.NumJokers }
                    );
                }
            }

            // These resets let a game begun again after Back start from a clean state.
            GameData.PassNr = 0;
            GameData.NumDuelsPlayed = 0;
            GameData.IsRematch = false;
            GameData.LastDecidedDuel = null;
            GameData.WinnerTeam = -1;
            GameData.Songs = new List<int>();
            _StartPass();
        }

        /// <summary>
        /// Each team's remaining players are shuffled and their DuelsInPass reset. The pass gets as
        /// many duels as the larger team has players. A smaller team is padded with further
        /// shuffled copies of itself, so some of its members sing more than once in the pass.
        /// </summary>
        private void _StartPass()
        {
            GameData.PassNr++;
            GameData.DuelIndex = 0;
            GameData.PassDuels = new List<CSurvivalDuel>();

            var teams = new List<CSurvivalPlayer>[TeamCount];
            var maxCount = 0;
            for (var i = 0; i < TeamCount; i++)
            {
                teams[i] = GetTeam(i).Where(player => !player.IsOut).ToList();
                teams[i].Shuffle();
                foreach (var player in teams[i])
                    player.DuelsInPass = 0;
                maxCount = Math.Max(maxCount, teams[i].Count);
            }

            for (var i = 0; i < maxCount; i++)
                GameData.PassDuels.Add(new CSurvivalDuel());

            for (var teamNr = 0; teamNr < TeamCount; teamNr++)
            {
                var players = new List<CSurvivalPlayer>(teams[teamNr]);
                // Example: team 0 has A, B and C, and team 1 has four players, so maxCount is 4.
                // The list [A,B,C] plus a shuffled [C,A,B] gives [A,B,C,C,A,B].
                while (players.Count < maxCount)
                {
                    var newList = new List<CSurvivalPlayer>(teams[teamNr]);
                    newList.Shuffle();
                    players.AddRange(newList);
                }

                // Back-to-back repeats are broken up by swapping in a later entry that differs
                // from both neighbours. In the example, i=3 finds C after C, and j=4 (A) is
                // swapped in, giving A,B,C,A for the four duels. If no such entry exists, the
                // repeat stays.
                for (var i = 1; i < maxCount; i++)
                {
                    // A one-player team must repeat, so it is left as it is.
                    if (players[i] != players[i - 1] || teams[teamNr].Count < 2)
                        continue;
                    for (var j = i + 1; j < players.Count; j++)
                    {
                        if (players[j] == players[i - 1] || (i + 1 < maxCount && players[j] == players[i + 1]))
                            continue;

                        var temp = players[i];
                        players[i] = players[j];
                        players[j] = temp;
                        break;
                    }
                }

                // Only the first maxCount entries are used, and the rest of the padding is
                // dropped.
                for (var i = 0; i < maxCount; i++)
                    GameData.PassDuels[i].Players[teamNr] = players[i];
            }
        }

        /// <summary>
        /// Picks at random among the remaining players with the fewest decided duels in this pass.
        /// With DuelsInPass values 1, 0 and 0, it chooses between the two zeros. Returns null if
        /// the team has no players left.
        /// </summary>
        private CSurvivalPlayer _GetReplacement(int team)
        {
            var players = GetTeam(team).Where(player => !player.IsOut).ToList();
            if (players.Count == 0)
                return null;
            var minDuels = players.Min(player => player.DuelsInPass);
            players = players.Where(player => player.DuelsInPass == minDuels).ToList();
            return players[CBase.Game.GetRandom(players.Count)];
        }

        /// <summary>
        /// A pairing drawn at the start of the pass can name a player who lost their last heart in
        /// an earlier duel of the same pass, so that slot gets a replacement. _UpdateScores returns
        /// before calling this once a team is fully out.
        /// </summary>
        private void _ValidateCurrentDuel()
        {
            var duel = CurrentDuel;
            if (duel == null)
                return;
            for (var teamNr = 0; teamNr < TeamCount; teamNr++)
            {
                if (duel.Players[teamNr] == null || duel.Players[teamNr].IsOut)
                    duel.Players[teamNr] = _GetReplacement(teamNr);
            }
        }

        /// <summary>
        /// Takes up to NumMedleySongs songs from the front of the queue, refilling it when it
        /// empties, and stops early if a refill finds no songs. For example, with 2 queued songs
        /// and 5 wanted, it takes 2, refills, then takes 3 more, so songs can repeat across
        /// refills.
        /// </summary>
        private void _PrepareMedleyRound()
        {
            var songIds = new List<int>();
            for (var songNr = 0; songNr < GameData.NumMedleySongs; songNr++)
            {
                if (GameData.Songs.Count == 0)
                    _UpdateSongList();
                if (GameData.Songs.Count == 0)
                    break;

                songIds.Add(GameData.Songs[0]);
                GameData.Songs.RemoveAt(0);
            }
            _PrepareRound(songIds.ToArray());
        }

        private void _PrepareSongSelection()
        {
            // Every duel starts with a random song. Jokers re-roll it.
            _ScreenSongOptions.Selection.RandomOnly = true;
            _ScreenSongOptions.Selection.SelectNextRandomSong = true;
            _ScreenSongOptions.Sorting.IgnoreArticles = CBase.Config.GetIgnoreArticles();

            switch (GameData.SongSource)
            {
                case ESongSource.AllSongs:
                    _ScreenSongOptions.Sorting.SongSorting = CBase.Config.GetSongSorting();
                    _ScreenSongOptions.Sorting.Tabs = CBase.Config.GetTabs();
                    _ScreenSongOptions.Sorting.FilterPlaylistId = -1;
                    _ScreenSongOptions.Selection.SongIndex = -1;
                    _ScreenSongOptions.Selection.CategoryIndex = -1;
                    _ScreenSongOptions.Selection.CategoryChangeAllowed = true;
                    break;
                case ESongSource.Category:
                    _ScreenSongOptions.Sorting.SongSorting = GameData.Sorting;
                    _ScreenSongOptions.Sorting.Tabs = EOffOn.TR_CONFIG_ON;
                    _ScreenSongOptions.Sorting.FilterPlaylistId = -1;
                    _ScreenSongOptions.Selection.CategoryIndex = GameData.CategoryIndex;
                    _ScreenSongOptions.Selection.CategoryChangeAllowed = false;
                    break;
                case ESongSource.Playlist:
                    _ScreenSongOptions.Sorting.SongSorting = CBase.Config.GetSongSorting();
                    _ScreenSongOptions.Sorting.Tabs = EOffOn.TR_CONFIG_OFF;
                    _ScreenSongOptions.Sorting.FilterPlaylistId = GameData.PlaylistId;
                    _ScreenSongOptions.Selection.CategoryChangeAllowed = false;
                    break;
            }

            // Next checks CurrentDuel before calling this, so the duel is not null here. The joker
            // counts and names come from the two duel players by team index.
            var duel = CurrentDuel;
            _ScreenSongOptions.Selection.NumJokers = new[] { duel.Players[0].Jokers, duel.Players[1].Jokers };
            _ScreenSongOptions.Selection.TeamNames = new[] {
                                                               CBase.Profiles.GetPlayerName(duel.Players[0].ProfileId, 0),
                                                               CBase.Profiles.GetPlayerName(duel.Players[1].ProfileId, 0)
                                                           };
        }

        /// <summary>
        /// Resets the game to two players, mapping player slot n to the duel player of team n.
        /// Returns false without adding songs if no duel is active.
        /// </summary>
        private bool _PrepareRound(int[] songIds)
        {
            CBase.Game.Reset();
            CBase.Game.ClearSongs();

            CBase.Game.SetNumPlayer(TeamCount);
            var players = CBase.Game.GetPlayers();
            var duel = CurrentDuel;
            if (players == null || players.Length < TeamCount || duel == null)
                return false;

            for (var playerNr = 0; playerNr < TeamCount; playerNr++)
                players[playerNr].ProfileId = duel.Players[playerNr].ProfileId;

            foreach (var songId in songIds)
            {
                var mode = GameData.GameMode;
                // On a rematch, non-medley songs switch to duet mode where the song supports it.
                if (GameData.IsRematch && mode != EGameMode.TR_GAMEMODE_MEDLEY && CBase.Songs.GetSongById(songId).IsGameModeAvailable(EGameMode.TR_GAMEMODE_DUET))
                    mode = EGameMode.TR_GAMEMODE_DUET;
                CBase.Game.AddSong(songId, mode);
            }

            return true;
        }

        /// <summary>
        /// Does nothing while queued songs remain. Otherwise it fills the queue with medley-capable
        /// song ids from the configured source and shuffles it.
        /// </summary>
        private void _UpdateSongList()
        {
            if (GameData.Songs.Count > 0)
                return;

            switch (GameData.SongSource)
            {
                case ESongSource.Playlist:
                    for (var i = 0; i < CBase.Playlist.GetSongCount(GameData.PlaylistId); i++)
                    {
                        var songId = CBase.Playlist.GetSong(GameData.PlaylistId, i).SongId;
                        if (!CBase.Songs.GetSongById(songId).IsGameModeAvailable(EGameMode.TR_GAMEMODE_MEDLEY))
                            continue;
                        GameData.Songs.Add(songId);
                    }
                    break;

                case ESongSource.AllSongs:
                    GameData.Songs.AddRange(CBase.Songs.GetSongs().Where(song => song.IsGameModeAvailable(EGameMode.TR_GAMEMODE_MEDLEY)).Select(song => song.Id));
                    break;

                case ESongSource.Category:
                    // Category songs are read by temporarily sorting the library with the game's
                    // sorting and tabs on. Afterwards, the category is cleared and the config
                    // sorting is restored.
                    var sorting = CBase.Config.GetSongSorting();
                    CBase.Songs.SortSongs(GameData.Sorting, EOffOn.TR_CONFIG_ON, CBase.Config.GetIgnoreArticles(), string.Empty, EDuetOptions.NoDuets, -1);
                    CBase.Songs.SetCategory(GameData.CategoryIndex);
                    GameData.Songs.AddRange(CBase.Songs.GetVisibleSongs().Where(song => song.IsGameModeAvailable(EGameMode.TR_GAMEMODE_MEDLEY)).Select(song => song.Id));
                    CBase.Songs.SetCategory(-1);
                    CBase.Songs.SortSongs(sorting, CBase.Config.GetTabs(), CBase.Config.GetIgnoreArticles(), string.Empty, EDuetOptions.NoDuets, -1);
                    break;
            }

            GameData.Songs.Shuffle();
        }

        /// <summary>
        /// Averages each team's points over all rounds of the game (a medley has several) and
        /// rounds the result. For example, 6000 and 8000 over two rounds give 7000.
        /// </summary>
        private void _UpdateScores()
        {
            var duel = CurrentDuel;
            if (duel == null)
                return;

            var round = CBase.Game.GetPoints();
            if (round == null || round.NumRounds == 0)
                return;

            var sums = new double[TeamCount];
            for (var i = 0; i < round.NumRounds; i++)
            {
                var players = round.GetPlayer(i, TeamCount);
                // If a round lacks an entry for either team, scoring stops here, leaving hearts,
                // DuelIndex and NumDuelsPlayed unchanged.
                if (players == null || players.Length < TeamCount)
                    return;
                for (var teamNr = 0; teamNr < TeamCount; teamNr++)
                    sums[teamNr] += players[teamNr].Points;
            }

            for (var teamNr = 0; teamNr < TeamCount; teamNr++)
                duel.Scores[teamNr] = (int)Math.Round(sums[teamNr] / round.NumRounds);
            // Ties are counted as played duels too.
            GameData.NumDuelsPlayed++;
            // On a tie no heart is lost and the index stays put, so the same pairing is replayed
            // as a rematch.
            if (duel.Scores[0] == duel.Scores[1])
            {
                GameData.IsRematch = true;
                return;
            }
            GameData.IsRematch = false;
            // The team with the lower score loses a heart. Both players' DuelsInPass grow, which
            // guides _GetReplacement.
            duel.Loser = duel.Scores[0] < duel.Scores[1] ? 0 : 1;
            duel.Players[duel.Loser].Hearts--;
            foreach (var player in duel.Players)
                player.DuelsInPass++;
            GameData.LastDecidedDuel = duel;

            for (var teamNr = 0; teamNr < TeamCount; teamNr++)
            {
                // A team whose players all have no hearts left makes the other team the winner,
                // and the duel index is left as it is.
                if (!GetTeam(teamNr).All(player => player.IsOut))
                    continue;
                GameData.WinnerTeam = 1 - teamNr;
                return;
            }

            GameData.DuelIndex++;
            // When the pass is used up, a new pass is drawn from the players still in the game.
            // The next duel is then checked for players who are out.
            if (GameData.DuelIndex >= GameData.PassDuels.Count)
                _StartPass();
            _ValidateCurrentDuel();
        }
    }
}
