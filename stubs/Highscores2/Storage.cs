// Small replacement for the score storage of the Highscores2 library, written for this game from
// its callers. The scores are kept in a file in a container (a subfolder) of the StorageDevice
// the game hands over; they are read by StartLoading, saved when they change if autosave is on,
// and the events are raised from the component's Update, on the game thread.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Highscores2
{
    /// <summary>
    /// Keeps scores on a storage device and answers queries on them.
    /// </summary>
    public interface IScoreStorage
    {
        /// <summary>
        /// Raised when scores are added.
        /// </summary>
        event EventHandler HighscoresChanged;

        /// <summary>
        /// Raised when loading has finished.
        /// </summary>
        event EventHandler LoadComplete;

        /// <summary>
        /// Raised when the scores have been saved.
        /// </summary>
        event EventHandler SaveComplete;

        /// <summary>
        /// Raised for each new score.
        /// </summary>
        event EventHandler<HighscoreEventArgs> NewHighscoreFound;

        /// <summary>
        /// Sets the device the scores are kept on.
        /// </summary>
        void SetDevice(StorageDevice device);

        /// <summary>
        /// Reads the scores from the device.
        /// </summary>
        void StartLoading();

        /// <summary>
        /// The scores that match every filter that is not null, best (highest Score) first, at
        /// most nMax of them; an empty array when none match.
        /// </summary>
        Highscore[] QueryHighscores(string gamertag, string gametype, int? statistic, int? score, int nMax);

        /// <summary>
        /// Adds a score.
        /// </summary>
        void AddHighscore(Highscore score);
    }

    /// <summary>
    /// The score storage component of a game.
    /// </summary>
    public class Storage : GameComponent, IScoreStorage
    {
        #region Fields

        private const string ScoreFileName = "Highscores.sav";

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<Highscore>));

        private readonly bool autosave;
        private readonly string containerName;
        private StorageDevice device;
        private bool loaded;
        private List<Highscore> scores = new List<Highscore>();

        private bool loadCompletePending;
        private bool changedPending;
        private bool saveCompletePending;
        private int newScoresPending;

        #endregion

        #region Attaching

        private Storage(Game game, bool autosave, string containerName)
            : base(game)
        {
            this.autosave = autosave;
            this.containerName = containerName;
        }

        /// <summary>
        /// The storage attached last, or null before <see cref="Attach"/>.
        /// </summary>
        public static Storage Instance { get; private set; }

        /// <summary>
        /// Creates the storage for a game, adds it to the game's components and makes it
        /// <see cref="Instance"/> at once. A storage attached before is taken out of its game's
        /// components (a disposed game has none). With autosave, the scores are saved whenever
        /// they change once loaded.
        /// </summary>
        public static IScoreStorage Attach(Game game, bool autosave, string containerName)
        {
            if (Instance != null && Instance.Game != null && Instance.Game.Components != null)
            {
                Instance.Game.Components.Remove(Instance);
            }
            Storage storage = new Storage(game, autosave, containerName);
            Instance = storage;
            game.Components.Add(storage);
            return storage;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from Update after scores were added.
        /// </summary>
        public event EventHandler HighscoresChanged;

        /// <summary>
        /// Raised from Update after <see cref="StartLoading"/> has read the scores.
        /// </summary>
        public event EventHandler LoadComplete;

        /// <summary>
        /// Raised from Update after the scores were written to the device.
        /// </summary>
        public event EventHandler SaveComplete;

        /// <summary>
        /// Raised from Update once for each score added.
        /// </summary>
        public event EventHandler<HighscoreEventArgs> NewHighscoreFound;

        /// <summary>
        /// Raises the events for what happened since the last update, on the game thread.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            bool raiseLoad = loadCompletePending;
            bool raiseChanged = changedPending;
            bool raiseSave = saveCompletePending;
            int newScores = newScoresPending;
            loadCompletePending = changedPending = saveCompletePending = false;
            newScoresPending = 0;

            if (raiseLoad && LoadComplete != null)
            {
                LoadComplete(this, EventArgs.Empty);
            }
            if (raiseChanged && HighscoresChanged != null)
            {
                HighscoresChanged(this, EventArgs.Empty);
            }
            for (int i = 0; i < newScores; i++)
            {
                if (NewHighscoreFound != null)
                {
                    NewHighscoreFound(this, new HighscoreEventArgs());
                }
            }
            if (raiseSave && SaveComplete != null)
            {
                SaveComplete(this, EventArgs.Empty);
            }
            base.Update(gameTime);
        }

        #endregion

        #region Device, loading and saving

        /// <summary>
        /// Sets the device the scores are kept on. Nothing is saved on it until
        /// <see cref="StartLoading"/> has read it, so its saved scores are never overwritten.
        /// </summary>
        public void SetDevice(StorageDevice device)
        {
            this.device = device;
            loaded = false;
        }

        /// <summary>
        /// Reads the scores from the file in the container on the device, at once; LoadComplete
        /// follows on the next Update. A missing file gives no scores; so does an unreadable one,
        /// which the next save then replaces.
        /// </summary>
        public void StartLoading()
        {
            List<Highscore> read = new List<Highscore>();
            string path = GetFilePath();
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        read = (List<Highscore>)serializer.Deserialize(stream) ?? new List<Highscore>();
                    }
                }
                catch (InvalidOperationException)
                {
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            scores = read;
            loaded = true;
            loadCompletePending = true;
        }

        /// <summary>
        /// Writes every score to the file. A failed write leaves the scores in memory, to be saved
        /// with the next change.
        /// </summary>
        private void Save()
        {
            string path = GetFilePath();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    serializer.Serialize(stream, scores);
                }
                saveCompletePending = true;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private string GetFilePath()
        {
            return Path.Combine(device.GetContainerPath(containerName), ScoreFileName);
        }

        #endregion

        #region Scores

        /// <summary>
        /// Adds a score. HighscoresChanged and NewHighscoreFound follow on the next Update; with
        /// autosave the scores are saved at once if they have been loaded, and SaveComplete
        /// follows.
        /// </summary>
        public void AddHighscore(Highscore score)
        {
            scores.Add(score);
            changedPending = true;
            newScoresPending++;
            if (autosave && loaded)
            {
                Save();
            }
        }

        /// <summary>
        /// The scores that match every filter that is not null, best (highest Score) first, at
        /// most nMax of them; an empty array (never null) when none match. Equal scores of one
        /// gamertag come next to each other, oldest first.
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string gametype, int? statistic, int? score, int nMax)
        {
            return scores
                .Where(h => (gamertag == null || string.Equals(h.Gamertag, gamertag, StringComparison.Ordinal)) &&
                    (gametype == null || string.Equals(h.Gametype, gametype, StringComparison.Ordinal)) &&
                    (statistic == null || h.Statistic == statistic.Value) &&
                    (score == null || h.Score == score.Value))
                .OrderByDescending(h => h.Score)
                .ThenBy(h => h.Gamertag, StringComparer.Ordinal)
                .ThenBy(h => h.Date)
                .Take(nMax)
                .ToArray();
        }

        #endregion
    }
}
