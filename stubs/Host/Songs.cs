// Stand-in of the host's song library and playlists: a plain list of songs with sorting into
// categories, search and playlist filter, and the party's sung marks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VocaluxeLib.Songs
{
    public enum ESongSource { AllSongs, Category, Playlist }

    public class CSong
    {
        public int Id;
        public string Artist, Title, Genre;
        public bool HasMedley, HasDuet;

        public bool IsGameModeAvailable(EGameMode mode)
        {
            return mode == EGameMode.TR_GAMEMODE_MEDLEY ? HasMedley : mode != EGameMode.TR_GAMEMODE_DUET || HasDuet;
        }

        public override string ToString() => Id + " " + Artist + " - " + Title + " [" + Genre + "]";
    }

    public class CSongs
    {
        private readonly List<CSong> _Songs = new List<CSong>();
        private readonly HashSet<int> _Sung = new HashSet<int>();
        private List<CSong> _Sorted = new List<CSong>();
        private ESongSorting _Sorting;
        private bool _IgnoreArticles;
        private List<string> _Categories = new List<string>();
        private int _Category = -1;

        public CSong Add(string artist, string title, string genre, bool hasMedley, bool hasDuet)
        {
            var song = new CSong { Id = _Songs.Count, Artist = artist, Title = title, Genre = genre, HasMedley = hasMedley, HasDuet = hasDuet };
            _Songs.Add(song);
            _Sorted.Add(song);
            return song;
        }

        public List<CSong> GetSongs() => _Songs;
        public CSong GetSongById(int songId) => _Songs.FirstOrDefault(song => song.Id == songId);

        private string _GetCategory(CSong song, ESongSorting sorting, bool ignoreArticles)
        {
            if (sorting == ESongSorting.TR_CONFIG_GENRE)
                return song.Genre;
            if (sorting != ESongSorting.TR_CONFIG_ARTIST)
                return string.Empty;
            foreach (var article in new[] { "The ", "A " })
            {
                if (ignoreArticles && song.Artist.StartsWith(article, StringComparison.OrdinalIgnoreCase))
                    return song.Artist.Substring(article.Length);
            }
            return song.Artist;
        }

        /// <summary>The categories that a sorting makes of all songs, in their order.</summary>
        public List<string> GetCategories(ESongSorting sorting)
        {
            var ignoreArticles = CBase.Config.GetIgnoreArticles() == EOffOn.TR_CONFIG_ON;
            return sorting == ESongSorting.TR_CONFIG_NONE ? new List<string>()
                       : _Songs.Select(song => _GetCategory(song, sorting, ignoreArticles)).Distinct().OrderBy(name => name).ToList();
        }

        /// <summary>
        /// Filters by search and playlist and sorts. With tabs on, songs are grouped into the categories
        /// of the sorting and none is visible until a category is set.
        /// </summary>
        public void SortSongs(ESongSorting sorting, EOffOn tabs, EOffOn ignoreArticles, string searchString, EDuetOptions duetOptions, int playlistId)
        {
            _Sorting = sorting;
            _IgnoreArticles = ignoreArticles == EOffOn.TR_CONFIG_ON;
            IEnumerable<CSong> songs = _Songs;
            if (playlistId >= 0)
                songs = songs.Where(song => CBase.Playlist.Contains(playlistId, song.Id));
            if (!string.IsNullOrEmpty(searchString))
                songs = songs.Where(song => (song.Artist + " " + song.Title).IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0);
            _Sorted = songs.OrderBy(song => _GetCategory(song, sorting, _IgnoreArticles)).ThenBy(song => song.Title).ToList();
            _Categories = tabs == EOffOn.TR_CONFIG_ON && sorting != ESongSorting.TR_CONFIG_NONE
                              ? _Sorted.Select(song => _GetCategory(song, sorting, _IgnoreArticles)).Distinct().ToList()
                              : new List<string>();
            _Category = -1;
        }

        public List<string> GetVisibleCategories() => _Categories;

        /// <summary>-1 shows the category list.</summary>
        public void SetCategory(int categoryIndex) => _Category = categoryIndex < _Categories.Count ? categoryIndex : -1;

        public int GetCurrentCategoryIndex() => _Category;

        public List<CSong> GetVisibleSongs()
        {
            if (_Categories.Count == 0)
                return _Sorted;
            if (_Category < 0)
                return new List<CSong>();
            return _Sorted.Where(song => _GetCategory(song, _Sorting, _IgnoreArticles) == _Categories[_Category]).ToList();
        }

        public bool IsSongSung(int songId) => _Sung.Contains(songId);
        public void AddPartySongSung(int songId) => _Sung.Add(songId);

        /// <summary>Clears the sung marks of a category's songs, or of all songs with -1.</summary>
        public void ResetSongSung(int categoryIndex)
        {
            if (categoryIndex < 0)
                _Sung.Clear();
            else if (categoryIndex < _Categories.Count)
                _Sung.RemoveWhere(songId => _GetCategory(GetSongById(songId), _Sorting, _IgnoreArticles) == _Categories[categoryIndex]);
        }
    }

    public class CPlaylistSong
    {
        public int SongId;
    }

    public class CPlaylist
    {
        public string Name;
        public List<CPlaylistSong> Songs = new List<CPlaylistSong>();
    }

    /// <summary>The playlists; a playlist's id is its index.</summary>
    public class CPlaylists
    {
        public readonly List<CPlaylist> All = new List<CPlaylist>();

        public void Add(string name, IEnumerable<int> songIds)
        {
            All.Add(new CPlaylist { Name = name, Songs = songIds.Select(id => new CPlaylistSong { SongId = id }).ToList() });
        }

        public int GetSongCount(int playlistId) => All[playlistId].Songs.Count;
        public CPlaylistSong GetSong(int playlistId, int songNr) => All[playlistId].Songs[songNr];
        public bool Contains(int playlistId, int songId) => playlistId < All.Count && All[playlistId].Songs.Any(song => song.SongId == songId);
    }
}
