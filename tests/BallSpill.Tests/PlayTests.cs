/*
 * Plays levels through GameDriver and checks the physics world, the ball and the saved user data.
 * A VirtualPad sets the stick and buttons between frames, and the tests wait with Until or
 * WaitFor. Private state is read by reflection: the managers, the tile engine, the camera offset
 * and the rumble countdown. Two kinds of level are used. One is the shipped level 1, reached
 * through the menus. The other is a small text level that Play writes into the driver's save
 * folder and loads as level 1.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Edgeland;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BallSpill.Tests
{
    /// <summary>
    /// Levels played through Game1 with the controller: the shipped level 1, and small levels
    /// written by the test for the parts level 1 lacks.
    /// </summary>
    public class PlayTests
    {
        static Player Ball
        {
            // GameState keeps the player in a static, so the tests reach the ball without holding
            // a GameState.
            get { return GameState.PlayerInstance; }
        }

        /// <summary>
        /// The ball's centre in pixels.
        /// </summary>
        static Vector2 At
        {
            // Body positions are in physics units; multiplying by GameSettings.SCALE gives pixels,
            // the units the asserts below use.
            get { return Ball.Fixture.Body.Position * GameSettings.SCALE; }
        }

        static double Rumble
        {
            // VibrationManager's private static countdown. The tests expect -1 while no rumble
            // runs and a positive value while one does.
            get { return (double)typeof(VibrationManager).GetField("countdown", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        static EnemyManager Objects(GameState game)
        {
            // The GameState's private object and weapon managers are read by reflection.
            return (EnemyManager)typeof(GameState).GetField("_enemyManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        static WeaponManager Weapons(GameState game)
        {
            return (WeaponManager)typeof(GameState).GetField("_weaponManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        static GameState Play(GameDriver driver, params string[] rows)
        {
            // The default width is 40 tiles, the width of level 1.
            return Play(driver, 40, rows);
        }

        /// <summary>
        /// Writes a level of the given width and 23 rows whose bottom rows are the given ones, '#'
        /// a tile (each run of them one body) and 'Q' a bounce tile, any other character an object
        /// by its code (A start, C checkpoint, M reversing block, U platform, W elevator, Y
        /// TriangleBot, Z spikes, [ falling spike, b blast, I and L pull down and right); loads it
        /// as level 1 the way the level menu does, and closes its start menu.
        /// </summary>
        static GameState Play(GameDriver driver, int width, params string[] rows)
        {
            // The level file gets three layers, in this order: tiles, run start and end markers,
            // and objects.
            StringBuilder[] layers = { new StringBuilder(), new StringBuilder(), new StringBuilder() };
            for (int r = 0; r < rows.Length; r++)
            {
                // Padding each side with a space lets row[x] and row[x + 2] be the left and right
                // neighbours of the cell at row[x + 1] without a bounds check. The map's edges
                // then count as empty.
                string row = " " + rows[r] + " ";
                for (int x = 0; x < rows[r].Length; x++)
                {
                    // The given rows sit at the bottom of the 23: with 2 rows, r = 0 gives row 21
                    // and r = 1 gives row 22, the last one.
                    string cell = "," + x + "," + (23 - rows.Length + r) + "</T>";
                    char c = row[x + 1];
                    if (c == '#' || c == 'Q')
                    {
                        layers[0].Append("<T>1" + cell);
                        // A cell with no tile to its left gets marker 33; otherwise, one with no
                        // tile to its right gets 34. On "##########", x = 0 gets 33, x = 9 gets
                        // 34, and the tiles between get neither.
                        if ("#Q".IndexOf(row[x]) < 0)
                            layers[1].Append("<T>33" + cell);
                        else if ("#Q".IndexOf(row[x + 2]) < 0)
                            layers[1].Append("<T>34" + cell);
                    }
                    // Every other non-space character, Q included, is written to the object layer
                    // as its character code.
                    if (c != '#' && c != ' ')
                        layers[2].Append("<T>" + (int)c + cell);
                }
            }
            // Each driver has its own save folder, so each test writes its own level file.
            Directory.CreateDirectory(driver.SaveFolder);
            string path = Path.Combine(driver.SaveFolder, "level.xml");
            // The root element carries the map size as attributes, and the three layers follow in
            // order.
            File.WriteAllText(path, "<LEVEL MAPWIDTH=\"" + width + "\" MAPHEIGHT=\"23\"><LAYER>" + string.Join("</LAYER><LAYER>", layers.Select(l => l.ToString())) + "</LAYER></LEVEL>");

            driver.StartToMainMenu();
            // The screen manager's level number is set to 1 to match the level number given to the
            // GameState.
            driver.Screens.LevelNum = 1;
            LoadingScreen.Load(driver.Screens, true, PlayerIndex.One, new GameState(path, 1));
            // The level's start menu comes first; Enter closes it and leaves the GameState on top.
            driver.WaitFor<StartMenuScreen>();
            driver.Press(Keys.Enter);
            return Assert.IsType<GameState>(driver.Top);
        }

        [Fact]
        public void LevelOneFileBuildsItsFloorStartPieAndFinish()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.StartToMainMenu();
                GameState game = driver.PlayLevel(1);
                // The tile engine is a private field; its level holds the tile map that is checked
                // here.
                Level level = ((TileEngine)typeof(GameState).GetField("_tileEngine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game)).level;
                EnemyManager objects = Objects(game);

                // Level 1 is 40 by 23 tiles, with a tile in every column of the bottom row (22)
                // and none in the row above.
                Assert.Equal(new[] { 40, 23 }, new[] { level.mapW, level.mapH });
                for (int x = 0; x < 40; x++)
                {
                    Assert.NotNull(level.tileMap[22, x]);
                    Assert.Null(level.tileMap[21, x]);
                }
                // One static body spans the floor run from the start marker to the end marker.
                Body floor = level.tileMap[22, 0].body;
                Assert.Equal(BodyType.Static, floor.BodyType);
                Assert.Equal(new Vector2(640, 720), floor.Position * GameSettings.SCALE);
                // The floor body is the only static body in the world, so the whole bottom row is
                // one body and not 40.
                Assert.Equal(new Body[] { floor }, floor.World.BodyList.Where(b => b.BodyType == BodyType.Static));
                // There is a single start position, given in pixels.
                Assert.Equal(new Vector2(96, 672), Assert.Single(objects.startPos));
                PickupObject pie = Assert.IsType<PickupObject>(Assert.Single(objects.sensorList, s => s is PickupObject));
                Assert.Equal(IDRegisterObjects.Pie, pie.pickUpID);
                Assert.Equal(new Vector2(656, 688), pie.Fixture.Body.Position * GameSettings.SCALE);
                // GetPiesTotal reports one pie for level 1, matching the single pickup found in
                // the sensors.
                Assert.Equal(1, UserData.GetPiesTotal(1));
                // The finish is the sensor on collision category 6.
                SensorObject finish = Assert.Single(objects.sensorList, s => s.Fixture.CollisionCategories == Category.Cat6);
                Assert.Equal(new Vector2(1168, 688), finish.Fixture.Body.Position * GameSettings.SCALE);
            }
        }

        [Fact]
        public void TheBallLandsOnTheFloorStaysAndRollsWithTheStick()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                driver.StartToMainMenu();
                driver.PlayLevel(1);

                // Thirty frames let the ball drop straight onto the floor, keeping the start's X
                // of 96; sixty more show it does not creep.
                driver.Frames(30);
                Vector2 landed = At;
                Assert.Equal(96, landed.X);
                Assert.Equal(688, landed.Y, 1.0);
                driver.Frames(60);
                Assert.Equal(landed, At);

                // Full right on the left stick.
                pad.Set(new Vector2(1, 0));
                driver.Frames(20);
                Assert.True(At.X > 128);
                // While rolling right, the ball stays at its resting height of 688.
                Assert.Equal(688, At.Y, 0.5);
                // Rolling, not sliding: the spin matches the speed along the floor.
                Assert.Equal(Ball.Fixture.Body.AngularVelocity * Ball.radius, Ball.Fixture.Body.LinearVelocity.X, 0.3);
            }
        }

        [Fact]
        public void AJumpsFromTheGroundButNotInTheAir()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                driver.StartToMainMenu();
                driver.PlayLevel(1);
                driver.Frames(30);
                // The jump count is read first, so only the change is checked.
                int jumps = UserData.Data.jumpCount;

                pad.Tap(driver, Vector2.Zero, 1, Buttons.A);
                driver.Frames(5);
                // Five frames after the tap, the ball is more than 48 pixels above its resting
                // 688.
                Assert.True(At.Y < 640);
                float rising = Ball.Fixture.Body.LinearVelocity.Y;
                // A second tap in the air adds no jump. Y grows downward, so the larger velocity
                // shows the rise slowing and not being renewed.
                pad.Tap(driver, Vector2.Zero, 1, Buttons.A);
                Assert.True(Ball.Fixture.Body.LinearVelocity.Y > rising);
                Assert.Equal(jumps + 1, UserData.Data.jumpCount);

                // Once back at rest on the floor, a tap jumps again.
                driver.Until(() => At.Y > 687 && Ball.Fixture.Body.LinearVelocity.Y == 0);
                pad.Tap(driver, Vector2.Zero, 1, Buttons.A);
                Assert.Equal(jumps + 2, UserData.Data.jumpCount);
            }
        }

        [Fact]
        public void FallingBelowTheMapIsADeathThatRestartsAtTheStart()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // The floor is only 10 tiles wide with the start at column 3, so rolling right
                // drops the ball off its end.
                Play(driver,
                    "   A",
                    "##########");

                pad.Set(new Vector2(1, 0));
                driver.Until(() => At.Y > 700);
                // The stick is released so the ball does not roll on after the respawn.
                pad.Set(Vector2.Zero);
                driver.Until(() => UserData.Data.deathCount == 1);

                // Right after the death, the ball is back at the start marker (96, 672) with full
                // health and the level timer at zero.
                Assert.Equal(96, At.X);
                Assert.Equal(672, At.Y, 1.0);
                Assert.Equal(100, Ball.hP);
                Assert.Equal(0, Ball.timer);
            }
        }

        [Fact]
        public void AnEnemyHurtsTheBallWhenTheyPartAndThePadRumbles()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // Enemy at column 2, start at column 8.
                GameState game = Play(driver,
                    "  Y     A     I",
                    "########################################");
                EnemyObject enemy = Assert.Single(Objects(game).enemyList);
                int hPAtTouch = 0;
                // An extra collision handler notes the ball's health at first contact. It returns
                // true, so the contact still goes ahead.
                enemy.Fixture.OnCollision += (own, other, contact) =>
                {
                    if (hPAtTouch == 0 && other == Ball.Fixture)
                        hPAtTouch = Ball.hP;
                    return true;
                };

                // No rumble runs before the hit.
                Assert.Equal(-1, Rumble);
                driver.Until(() => Ball.hP < 100);

                // At first contact the ball still had 100; the 15 points come off later, once they
                // part, and the pad then rumbles.
                Assert.Equal(100, hPAtTouch);
                Assert.Equal(85, Ball.hP);
                Assert.True(Rumble > 0);
            }
        }

        [Fact]
        public void FinishingLevelOneFirstGivesAKeyAndKeepsTheBestTimeAndThePie()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                driver.StartToMainMenu();
                GameState game = driver.PlayLevel(1);
                PickupObject pie = Objects(game).sensorList.OfType<PickupObject>().Single();
                int pieEvents = 0;
                // Counts the pie's pickup events, to show it is picked up once on the way to the
                // finish.
                pie.onPickupColli += (p, fixture) => pieEvents++;

                pad.Set(new Vector2(1, 0));
                // pauseTime is waited for as the finish. The timer read then is the run's time,
                // which the asserts below expect as the best time.
                driver.Until(() => Ball.pauseTime);
                pad.Set(Vector2.Zero);
                double time = Ball.timer;

                Assert.Equal(1, pieEvents);
                // Two NewRecordScreens, each confirmed with Enter, come before the level end
                // screen.
                driver.WaitFor<NewRecordScreen>();
                driver.Press(Keys.Enter);
                driver.WaitFor<NewRecordScreen>();
                driver.Press(Keys.Enter);
                LevelEndScreen end = driver.WaitFor<LevelEndScreen>();
                // A first finish of level 1 gives one credit, marks level 1 completed and played,
                // and keeps the time and the pie.
                Assert.Equal(1, UserData.Data.credits);
                Assert.Equal(1, UserData.Data.t1Comp);
                Assert.Equal(1, UserData.Data.lastComp);
                Assert.True(UserData.isPlayed(1));
                Assert.Equal(time, UserData.GetBestTime(1));
                Assert.Equal(1, UserData.GetPiesCollected(1));

                // Try Again (after the trial's Buy and Next Level), then a slower run.
                driver.Choose(end, 2);
                // Try Again goes back through the level's start menu.
                driver.WaitFor<StartMenuScreen>();
                driver.Press(Keys.Enter);
                // Sixty idle frames before rolling make this run slower than the first.
                driver.Frames(60);
                pad.Set(new Vector2(1, 0));
                driver.Until(() => Ball.pauseTime);
                pad.Set(Vector2.Zero);

                Assert.True(Ball.timer > time);
                driver.WaitFor<LevelEndScreen>();
                // The slower run leaves the best time, the single credit and the pie count as they
                // were.
                Assert.Equal(time, UserData.GetBestTime(1));
                Assert.Equal(1, UserData.Data.credits);
                Assert.Equal(1, UserData.GetPiesCollected(1));
            }
        }

        [Fact]
        public void ACheckpointSavesAndAfterDeathOnSpikesTheBallIsBackThere()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // Start at column 3, checkpoint at 8, spikes at 15, all on one floor.
                GameState game = Play(driver,
                    "   A    C      Z",
                    "########################################");
                // The checkpoint is the sensor on collision category 20.
                SensorObject checkpoint = Assert.Single(Objects(game).sensorList, s => s.Fixture.CollisionCategories == Category.Cat20);

                pad.Set(new Vector2(1, 0));
                driver.Until(() => Ball.stateSaved);
                // pointSavedAt holds the fixture id of the checkpoint that saved the ball.
                Assert.Equal(checkpoint.Fixture.FixtureId, Ball.pointSavedAt);
                // The saved position is entry 1 of sC.l_saved, in physics units, scaled here to
                // pixels.
                Vector2 saved = (Vector2)Ball.sC.l_saved[1] * GameSettings.SCALE;
                Assert.Equal(-1, Rumble);
                // The stick is still held, so the ball rolls on into the spikes.
                driver.Until(() => Ball.hP <= 0);
                pad.Set(Vector2.Zero);
                // The death's rumble (500 ms) follows the damage's (250 ms).
                Assert.True(Rumble > 250);

                // Health back at 100 marks the respawn, which puts the ball at the saved
                // checkpoint position.
                driver.Until(() => Ball.hP == 100);
                Assert.Equal(1, Ball.deathCount);
                Assert.Equal(saved.X, At.X, 1.0);
                Assert.Equal(saved.Y, At.Y, 1.0);
            }
        }

        [Fact]
        public void ABounceStripThrowsTheFallingBallBackUp()
        {
            using (GameDriver driver = new GameDriver())
            {
                // The start is seven rows above a floor whose columns 5 and 6 are bounce tiles,
                // right under the ball at column 6.
                Play(driver,
                    "      A",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "#####QQ#########");

                // The ball first falls to the floor, then climbs back above 560, more than a
                // hundred pixels up.
                driver.Until(() => At.Y > 680);
                driver.Until(() => At.Y < 560);
            }
        }

        [Fact]
        public void AMovingPlatformCarriesTheBall()
        {
            using (GameDriver driver = new GameDriver())
            {
                // The ball starts over the last of three platform tiles (columns 7 to 9), with L
                // just after them.
                GameState game = Play(driver,
                    "         A",
                    "       UUUL");
                PlatformObject platform = Assert.Single(Objects(game).platformsList);
                // Twenty frames let the ball land before both positions are taken.
                driver.Frames(20);
                Vector2 ballStart = At, platformStart = platform.Fixture.Body.Position * GameSettings.SCALE;

                driver.Frames(60);

                Vector2 platformMoved = platform.Fixture.Body.Position * GameSettings.SCALE - platformStart;
                Assert.True(platformMoved.X > 100);
                // Over sixty frames the platform moves right by more than 100 pixels. The ball
                // moves the same distance, within 4 pixels, and keeps its height.
                Assert.Equal(platformMoved.X, At.X - ballStart.X, 4.0);
                Assert.Equal(ballStart.Y, At.Y, 1.0);
            }
        }

        [Fact]
        public void TheCameraStaysAtTheLeftOfAMapNarrowerThanTheScreen()
        {
            using (GameDriver driver = new GameDriver())
            {
                // A 30-tile map with the ball started near its right end, at column 25.
                GameState game = Play(driver, 30,
                    "                         A",
                    "##############################");
                driver.Frames(30);

                Vector2 offset = (Vector2)typeof(GameState).GetField("offset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                // offset is GameState's private camera offset; its X stays 0 even with the ball
                // near the right edge.
                Assert.Equal(0, offset.X);
            }
        }

        [Fact]
        public void ABlastFiredWithTheRightTriggerGrowsAndThenLeavesTheWorld()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // The blast pickup lies right under the start, so the ball collects it as it
                // lands.
                GameState game = Play(driver,
                    "   A",
                    "   b",
                    "##########");
                WeaponManager weapons = Weapons(game);
                driver.Until(() => Ball.isBlastAvailable);
                driver.Frames(60);
                World world = Ball.Fixture.Body.World;
                // The body count is taken before firing, to show that the blast adds one body and
                // takes it away again.
                int bodies = world.BodyList.Count;

                pad.Tap(driver, Vector2.Zero, 1, Buttons.RightTrigger);
                // The blast is alive at once after the trigger tap.
                CircleBlast blast = Assert.Single(weapons._aliveBlasts);
                driver.Frames(3);
                // Three frames on, its radius is past 1/8, and the world has one more body.
                Assert.True(blast._radius > 1f / 8f);
                Assert.Equal(bodies + 1, world.BodyList.Count);
                // Once no blast is alive, the world is back to its earlier body count.
                driver.Until(() => weapons._aliveBlasts.Count == 0);

                Assert.Equal(bodies, world.BodyList.Count);
            }
        }

        [Fact]
        public void APlatformThatTurnedBeforeTheCheckpointMovesTheSameWayAfterDeath()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // A platform at row 17 runs right toward the reversing block M; the ball starts
                // below at column 3, left of the checkpoint at 7.
                GameState game = Play(driver,
                    "       UUUL   M",
                    "",
                    "",
                    "",
                    "   A   C",
                    "########################################");
                PlatformObject platform = Assert.Single(Objects(game).platformsList);
                // The platform has already turned when the ball reaches the checkpoint.
                driver.Until(() => platform.Fixture.Body.LinearVelocity.X < 0);

                pad.Set(new Vector2(1, 0));
                driver.Until(() => Ball.stateSaved);
                pad.Set(Vector2.Zero);
                // A tap on Y brings the death waited for below.
                pad.Tap(driver, Vector2.Zero, 1, Buttons.Y);
                driver.Until(() => Ball.deathCount == 1);

                // After the respawn, the platform still moves left, as it did when saved.
                Assert.True(platform.Fixture.Body.LinearVelocity.X < 0);
            }
        }

        [Fact]
        public void AnElevatorSavedWhileMovingMovesOnAfterDeath()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // An elevator, with L after it, lies under the start; the checkpoint at column 11
                // is one row above it.
                GameState game = Play(driver,
                    "   A",
                    "           C",
                    "  WWWL",
                    "",
                    "##########");
                PlatformObject elevator = Assert.Single(Objects(game).platformsList);
                // The save comes while the elevator moves right, and that exact velocity is kept.
                driver.Until(() => Ball.stateSaved);
                Vector2 moving = elevator.Fixture.Body.LinearVelocity;
                Assert.True(moving.X > 0);

                pad.Tap(driver, Vector2.Zero, 1, Buttons.Y);
                driver.Until(() => Ball.deathCount == 1);

                // After the death, the elevator has the very velocity it had at the save.
                Assert.Equal(moving, elevator.Fixture.Body.LinearVelocity);
            }
        }

        [Fact]
        public void AFallingSpikeSavedInTheAirFallsAgainAfterDeath()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // A falling spike hangs high above column 10; the checkpoint is at 12 and the
                // floor spikes at 20 end the run.
                GameState game = Play(driver,
                    "          [",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "   A        C       Z",
                    "########################################");
                FallingDeathSensor spike = Assert.Single(Objects(game).sensorList.OfType<FallingDeathSensor>());

                pad.Set(new Vector2(1, 0));
                driver.Until(() => Ball.stateSaved);
                // At the save, the spike's timer has started but it has not yet crashed.
                Assert.True(spike.timer >= 0 && !spike.crashed);
                driver.Until(() => spike.crashed);
                driver.Until(() => Ball.deathCount == 1);
                pad.Set(Vector2.Zero);

                // After the death, the spike is back in the air and not crashed, above 688 pixels.
                Assert.False(spike.crashed);
                Assert.True(spike.Fixture.Body.Position.Y * GameSettings.SCALE < 688);
            }
        }

        [Fact]
        public void AnEnemyThatTurnedAfterTheCheckpointTurnsBackAfterDeath()
        {
            using (GameDriver driver = new GameDriver())
            {
                VirtualPad pad = new VirtualPad();
                // The enemy at column 2 rolls toward M at 9. The ball starts over the checkpoint
                // at 18, so the save comes before the enemy turns.
                GameState game = Play(driver,
                    "                  A",
                    "  Y      M        C   I",
                    "########################################");
                EnemyObject enemy = Assert.Single(Objects(game).enemyList);
                driver.Until(() => Ball.stateSaved);
                // At the save, the enemy spins in the positive direction; the wait that follows
                // lasts until it turns.
                Assert.True(enemy.Fixture.Body.AngularVelocity > 0);
                driver.Until(() => enemy.Fixture.Body.AngularVelocity < 0);

                pad.Tap(driver, Vector2.Zero, 1, Buttons.Y);
                driver.Until(() => Ball.deathCount == 1);

                // The restored spin is the saved, positive one.
                Assert.True(enemy.Fixture.Body.AngularVelocity > 0);
            }
        }

        [Fact]
        public void AnEnemyRestoredAfterSleepingTakesTheSavedVelocities()
        {
            using (GameDriver driver = new GameDriver())
            {
                GameState game = Play(driver,
                    "  Y     A     I",
                    "########################################");
                EnemyObject enemy = Assert.Single(Objects(game).enemyList);
                // (2, 0) is the motion at the first sleep and must not come back later. The
                // velocities set after WakeUp are the ones to be restored.
                enemy.Fixture.Body.LinearVelocity = new Vector2(2, 0);
                enemy.Sleep();
                enemy.WakeUp();
                enemy.Fixture.Body.LinearVelocity = new Vector2(-1, 0);
                enemy.Fixture.Body.AngularVelocity = -3;

                // Saved while awake, the current linear velocity is restored.
                enemy.SaveState();
                enemy.ResetToSaved();

                Assert.Equal(new Vector2(-1, 0), enemy.Fixture.Body.LinearVelocity);

                // Saved while asleep, it takes the motion it had when it fell asleep.
                enemy.Sleep();
                enemy.SaveState();
                enemy.ResetToSaved();

                Assert.Equal(new Vector2(-1, 0), enemy.Fixture.Body.LinearVelocity);
            }
        }
    }
}
