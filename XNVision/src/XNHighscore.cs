using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace XNVision
{
    /// <summary>
    /// Raised with the manager that changed and the highest score it holds.
    /// </summary>
    public delegate void HighscoresChanged(XNHighscoreManager sender, XNHighscore highestScore);

    /// <summary>
    /// One recorded score: who made it, the points and the seconds survived.
    /// </summary>
    public class XNHighscore
    {
        public string Gamer;
        public int Score;
        public int Time;
    }

    /// <summary>
    /// Keeps the best scores of every gamer on this machine, as XML in isolated storage.
    /// </summary>
    public class XNHighscoreManager : GameComponent
    {
        /// <summary>
        /// How many scores are kept.
        /// </summary>
        private const int MaxScores = 100;

        internal const string FileName = "highscores.xml";

        private static XNHighscoreManager global;

        private List<XNHighscore> scores = new List<XNHighscore>();

        public event HighscoresChanged HighscoresChanged;

        public XNHighscoreManager(Game game)
            : base(game)
        {
            global = this;
            Load();
        }

        /// <summary>
        /// The manager the game made.
        /// </summary>
        public static XNHighscoreManager Global
        {
            get { return global; }
        }

        /// <summary>
        /// The first manager among the components that the filter accepts.
        /// </summary>
        public static XNHighscoreManager Find(GameComponentCollection components, Predicate<IGameComponent> filter)
        {
            foreach (IGameComponent component in components)
            {
                if (filter(component))
                    return component as XNHighscoreManager;
            }
            return null;
        }

        /// <summary>
        /// Fills the buffer best first and returns how many it holds.
        /// </summary>
        public int GetHighscores(XNHighscore[] buffer)
        {
            int count = Math.Min(buffer.Length, scores.Count);
            scores.CopyTo(0, buffer, 0, count);
            return count;
        }

        /// <summary>
        /// Fills the buffer best first with the scores of the gamer signed in on that pad;
        /// none when nobody is signed in there.
        /// </summary>
        public int GetHighscores(XNHighscore[] buffer, PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            if (gamer == null)
                return 0;

            int count = 0;
            foreach (XNHighscore score in scores)
            {
                if (count == buffer.Length)
                    break;
                if (score.Gamer == gamer.Gamertag)
                    buffer[count++] = score;
            }
            return count;
        }

        /// <summary>
        /// Records a score under the gamertag signed in on that pad, saves, and returns the entry.
        /// </summary>
        public XNHighscore SetNewScore(PlayerIndex playerIndex, int score, int seconds)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            XNHighscore entry = new XNHighscore
            {
                Gamer = gamer != null ? gamer.Gamertag : playerIndex.ToString(),
                Score = score,
                Time = seconds
            };

            // After every score of at least the same points, so earlier equal scores rank first.
            int index = scores.FindIndex(s => s.Score < score);
            if (index < 0)
                index = scores.Count;
            scores.Insert(index, entry);
            if (scores.Count > MaxScores)
                scores.RemoveRange(MaxScores, scores.Count - MaxScores);

            Save();

            if (HighscoresChanged != null)
                HighscoresChanged(this, scores[0]);

            return entry;
        }

        internal static IsolatedStorageFile Store()
        {
            return IsolatedStorageFile.GetUserStoreForAssembly();
        }

        private void Load()
        {
            using (IsolatedStorageFile store = Store())
            {
                if (!store.FileExists(FileName))
                    return;

                using (Stream stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                {
                    scores = (List<XNHighscore>)new XmlSerializer(typeof(List<XNHighscore>)).Deserialize(stream);
                }
            }
        }

        private void Save()
        {
            using (IsolatedStorageFile store = Store())
            using (Stream stream = store.OpenFile(FileName, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(List<XNHighscore>)).Serialize(stream, scores);
            }
        }
    }
}
