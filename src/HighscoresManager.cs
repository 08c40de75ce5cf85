/*
 * Shows online high scores through the Highscores2 library and handles sign-in to Live. The
 * constructor hooks storage and network events, starts loading and sharing, and turns the
 * high-score view on. Storage events rebuild the rows, but only while the high-score view is
 * active. Update counts down calls before checking for a Live sign-in. DrawTexts draws either the
 * high-score rows or the free text list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Highscores2;
using Microsoft.Xna.Framework.Input;

namespace BallSpill
{
    /// <summary>
    /// A string to draw, with its screen position and colour; White unless changed.
    /// </summary>
    public class Text
    {
        public Vector2 Pos;
        public string Str;
        public Color Color = Color.White;
        public Text(Vector2 p, string s)
        {
            this.Pos = p;
            this.Str = s;
        }
    }

    public class OnlineLeaderboardManager : GameComponent
    {
        /// <summary>
        /// Level names used as the game-type filter; gametypeFilter indexes this array, and -1
        /// means no filter.
        /// </summary>
        public static string[] gametypes = { "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9", "Level10", "Level11", "Level12", "Level13", "Level14", "Level15", "Level16", "Level17", "Level18", "Level19", "Level20", "Level21", "Level22", "Level23", "Level24", "Level25", "Level26", "Level27", "Level28", "Level29", "Level30", "Level31", "Level32", "Level33" };
        private static AsyncCallback am;
        public bool ghsIsInit = true;
        private List<Text> events = new List<Text>(); // log
        /// <summary>
        /// Number of Update calls to wait before checking for a Live sign-in.
        /// </summary>
        private int timeoutToSignin = 100;
        
        public OnlineLeaderboardManager(Game game, StorageDevice dev) :
            base(game)
        {
            // Storage is set up and starts loading before the network starts sharing;
            // st_LoadComplete builds the first rows.
            Highscores2.IScoreStorage storage = Highscores2.Storage.Attach(game, true, Global.containerName);
            storage.SetDevice(dev);
            storage.HighscoresChanged += HighscoresChanged;
            storage.LoadComplete += st_LoadComplete;
            storage.NewHighscoreFound += st_NewHighscoreFound;
            storage.SaveComplete += st_SaveComplete;
            storage.StartLoading();

            Highscores2.XnaNetwork network = Highscores2.XnaNetwork.Attach(game);
            network.SessionDisconnected += nw_SessionDisconnected;
            network.SessionEstablished += nw_SessionEstablished;
            network.TryingConnection += nw_TryingConnection;
            network.GamerJoined += nw_GamerJoined;
            network.GamerLeft += nw_GamerLeft;
            network.ErrorMessage += nw_ErrorMessage;
            network.ShareSomeHighscores();

            // isHighscores starts false, so this turns the high-score view on and builds its rows.
            ToggleHighscores();
        }

        #region Network
        void nw_ErrorMessage(object sender, Highscores2.MessageEventArgs e)
        {
            // The box is not shown in trial mode, and its close callback does nothing.
            if (!Guide.IsTrialMode)
            {
                string title = "Network Error";
                string msg = "Gamer error: " + e.Message.ToString();
                string[] buttons = new string[] { "OK" };

                Guide.BeginShowMessageBox(title, msg, buttons, 0, MessageBoxIcon.Error, x => { }, null);
            }
        }

        void nw_GamerLeft(object sender, Highscores2.GamerEventArgs e)
        {
        }

        void nw_GamerJoined(object sender, Highscores2.GamerEventArgs e)
        {
        }

        void nw_TryingConnection(object sender, EventArgs e)
        {
        }

        void nw_SessionEstablished(object sender, Highscores2.SessionEstablishedEventArgs e)
        {
        }

        void nw_SessionDisconnected(object sender, EventArgs e)
        {
            // Starts sharing again after a session ends, so trading resumes.
            Highscores2.XnaNetwork.Instance.ShareSomeHighscores();
        }
        #endregion Network


        #region Storage
        void st_SaveComplete(object sender, EventArgs e)
        {
        }

        void st_NewHighscoreFound(object sender, Highscores2.HighscoreEventArgs e)
        {
            if (isHighscores)
                BuildHighscoreTexts();
        }

        void st_LoadComplete(object sender, EventArgs e)
        {
            BuildHighscoreTexts();
        }
        #endregion Storage

        public void HighscoresChanged(object sender, EventArgs e)
        {
            if (isHighscores)
                BuildHighscoreTexts();
        }

        private List<Text> texts = new List<Text>();
        public void AddText(Text t)
        {
            this.texts.Add(t);
        }
        public void RemoveText(Text t)
        {
            this.texts.Remove(t);
        }

        public  override void Update(GameTime gameTime)
        {
            // Counts down once per Update. At zero, if no signed-in gamer is on Live, it opens a
            // one-pane sign-in that accepts online profiles only. If the Guide is already open,
            // the check waits 10 more calls. Once a Live gamer is found, the counter stays at zero
            // and the check does not run again.
            if (timeoutToSignin > 0)
            {
                timeoutToSignin--;
                if (timeoutToSignin == 0)
                {
                    if (!Guide.IsVisible)
                    {
                        bool hasLive = false;
                        foreach (SignedInGamer g in Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers)
                            if (g.IsSignedInToLive)
                                hasLive = true;
                        if (!hasLive)
                            Guide.ShowSignIn(1, true);
                    }
                    else timeoutToSignin = 10;
                }
            }
        }

        private static Random r = new Random();
        public bool isHighscores;
        private List<Text> hiscoreText = new List<Text>();
        public int gametypeFilter = 0;
        private Text autosaveText;
        private GamePadState oldGp, curGp;
        private KeyboardState oldKb, curKb;
        private List<Text> displayText;
        /// <summary>
        /// Rebuilds the title, the column headers and up to 25 rows for the current filter. Each
        /// row is 30 pixels below the last, starting at y 130.
        /// </summary>
        public void BuildHighscoreTexts()
        {
            hiscoreText.Clear();
            Highscores2.Highscore[] hs = Highscores2.Storage.Instance.QueryHighscores(null, gametypeFilter == -1 ? null : gametypes[gametypeFilter], null, null, 25);

            hiscoreText.Add(new Text(new Vector2(450, 60), gametypeFilter == -1 ? "All Highscores" : gametypes[gametypeFilter]));
            hiscoreText.Add(new Text(new Vector2(630, 90), "Best Time"));
            hiscoreText.Add(new Text(new Vector2(850, 90), "Deaths"));
            hiscoreText.Add(new Text(new Vector2(85, 90), "Registered"));
            hiscoreText.Add(new Text(new Vector2(260, 90), "Gamertag"));
            int j = 0;
            for (int i = 0; i < hs.Length; i++)
            {
                j++; 
                // Skips a row with the same gamertag and score as the one just before it and takes
                // back the row index, so no gap is left. For example, if the second entry
                // duplicates the first, the third is drawn at y 160.
                if(i>0 && hs[i].Gamertag == hs[i-1].Gamertag &&  hs[i].Score == hs[i-1].Score)
                {
                    j--;
                    continue;
                }
                Highscore h = hs[i];
                hiscoreText.Add(new Text(new Vector2(80, 100 + (30 * j)), h.Date.ToShortDateString()));
                hiscoreText.Add(new Text(new Vector2(260, 100 + (30 * j)), h.Gamertag));
                // The stored score is subtracted from int.MaxValue to get back a time in
                // milliseconds, so faster times rank as higher scores.
                hiscoreText.Add(new Text(new Vector2(660, 100 + (30 * j)), Converter.ClockStringFromMS(int.MaxValue - h.Score)));
                hiscoreText.Add(new Text(new Vector2(850, 100 + (30 * j)), h.Statistic.ToString()));
            }
        }
        private void ToggleHighscores()
        {
            isHighscores = !isHighscores;
            if (isHighscores)
            {
                BuildHighscoreTexts();
                this.displayText = this.hiscoreText;
            }
            else
            {
                this.displayText = this.texts;
            }
        }

        public void DrawTexts(SpriteBatch SpriteBatch, SpriteFont Font)
        {
            // Falls back to the free text list if no view has been chosen yet.
            if (this.displayText == null)
            {
                this.displayText = this.texts;
            }
            foreach (Text t in this.displayText)
            {
                // Every text is shifted 140 pixels to the right of its stored position.
                SpriteBatch.DrawString(Font, t.Str, t.Pos + new Vector2(140, 0), t.Color);
            }
        }
    }
}
