/*
 * Keeps the player's progress in static state: one SaveData of settings and counters, and a list
 * with one LevelSaveData per unlocked level. Initialize must run before anything else, since the
 * constructor creates both. Every per-level query scans the list for the first entry with the
 * given LevelID and returns a default when there is none. FirstTimeThrough raises the counters and
 * unlocks levels 31 to 33, UnlockLevel adds entries and can write both stores through Global, and
 * ResetAll starts over with levels 1 to 3.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.Linq;

namespace BallSpill
{
    public class UserData
    {
        /// <summary>
        /// Returned as is by GetWorldTotalPies; it is not summed from the levels.
        /// </summary>
        const int GameTotalPies = 1000000;
        public static UserData Instance
        {
            get { return userData; }
        }

        public static List<LevelSaveData> LevelData
        {
            get
            {
                return levelData;
            }
            set
            {
                levelData = value;
            }
        }

        public static SaveData Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }



        static List<LevelSaveData> levelData;
        static SaveData data;

        /// <summary>
        /// Private, so Initialize is the only way to create it. Volume starts at 100 here, while
        /// the fresh SaveData in ResetAll keeps 0.
        /// </summary>
        UserData()
        {
            data = new SaveData();
            LevelData = new List<LevelSaveData>();
            data.Volume = 100;
            data.musicOn = true;
            data.soundOn = true;
        }

        static UserData userData = null;
        public static void Initialize()
        {
            userData = new UserData();
        }

        public static void FirstTimeThrough(ushort LevelID)
        {
            // lastComp only grows, and only for levels up to the last Lava level. isUnlockable
            // opens levels up to three above it.
            if(Data.lastComp < LevelID && LevelID <= GameSettings.LAST_LAVA_LEVEL)
            {
                Data.lastComp = LevelID;
            }

            if(LevelID <= GameSettings.LAST_LAVA_LEVEL)
            {
                // No record is kept of which levels were counted, so every call adds a credit and
                // a tier completion again.
                data.credits++;

            }

            if(LevelID <= GameSettings.LAST_STONE_LEVEL)
            {
                data.t1Comp++;
            }
            else if(LevelID <= GameSettings.LAST_ICE_LEVEL)
            {
                data.t2Comp++;
            }
            else if(LevelID <= GameSettings.LAST_LAVA_LEVEL)
            {
                data.t3Comp++;
            }

            // Exactly 10 completions in a tier unlock its extra level free and save at once, and
            // the isUnlocked test stops a second entry. For example, the tenth completion up to
            // LAST_STONE_LEVEL takes t1Comp from 9 to 10 and unlocks level 31.
            if(data.t1Comp == 10 && !isUnlocked(31))
            {
                UnlockLevel(31, true, true);
            }

            if(data.t2Comp == 10 && !isUnlocked(32))
            {
                UnlockLevel(32, true, true);
            }

            if(data.t3Comp == 10 && !isUnlocked(33))
            {
                UnlockLevel(33, true, true);
            }
        }

        /// <summary>
        /// Gives the first matching entry this total and a new all-false PiesTaken of that length,
        /// dropping pies taken before. PiesCollected is left as it was. The pie methods below index
        /// this array, so they need this call first.
        /// </summary>
        public static void SetTotalPies(ushort LevelID, ushort TotalPies)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    item.PiesTotal = TotalPies;
                    item.PiesTaken = new bool[TotalPies];
                    return;
                }
            }
        }

        public static void UnlockLevel(ushort LevelID, bool free = false, bool save = true)
        {
            // A paid unlock costs one credit; a free one costs nothing.
            if (!free)
            {
                data.credits -= 1;
            }
            // The entry is added without looking for an existing one with this ID, and the lookups
            // use the first match.
            LevelData.Add(new LevelSaveData());
            LevelData[LevelData.Count - 1].LevelID = LevelID;
            // ResetAll passes false, so nothing is written while it rebuilds the list.
            if (save)
            {
                Global.SaveLevelData();
                Global.SaveValuesData();
            }
        }

        public static bool isUnlocked(ushort LevelID)
        {
            // In trial mode, levels above 10 count as locked whatever the list holds.
            if (Guide.IsTrialMode && LevelID > 10)
            {
                return false;
            }
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    return true;
                }
            }
            return false;
        }

        public static void IncDeathCount()
        {
            UserData.Data.deathCount++;
        }

        public static void IncJumpCount()
        {
            UserData.Data.jumpCount++;
        }

        public static void IncKillCount()
        {
            UserData.Data.killCount++;
        }

        public static bool isUnlockable(ushort LevelID)
        {
            if (Guide.IsTrialMode && LevelID > 10)
            {
                return false;
            }
            if (isUnlocked(LevelID))
            {
                return true;
            }
            // The gates run in order. Above 10 needs t1Comp of at least 8, and 21 to 30 also need
            // t2Comp of at least 8. Above 30 opens only through an actual unlock. So t1Comp 8 with
            // t2Comp 7 makes level 21 false.
            if (LevelID > 10 && data.t1Comp < 8)
            {
                return false;
            }

            if (LevelID > 20 && LevelID <= 30 && data.t2Comp < 8)
            {
                return false;
            }

            if (LevelID > 30)
            {
                return false;
            }

            // This is int arithmetic, so level 1 gives -2 without wrapping. With lastComp 5,
            // levels up to 8 pass.
            if(LevelID - 3 <= Data.lastComp)
            {
                return true;
            }

            return false;
        }

        public static bool isPlayed(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                // BestTime holds int.MaxValue until TestBestTime stores a time, so that value
                // means not played.
                if (item.LevelID == LevelID && item.BestTime != int.MaxValue)
                {
                    return true;
                }
            }
            return false;
        }

        public static double GetBestTime(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    return item.BestTime;
                }
            }
            return int.MaxValue;
        }

        public static bool isAllPiesCollected(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    // A level with no pies never counts as fully collected.
                    return item.PiesCollected == item.PiesTotal && item.PiesTotal > 0;
                }
            }
            return false;
        }

        public static bool TestBestTime(ushort LevelID, double time)
        {
            foreach (LevelSaveData item in LevelData)
            {
                // A time equal to the best is not a new record. True means the new time was
                // stored.
                if (item.LevelID == LevelID && GetBestTime(LevelID) > time)
                {
                    item.BestTime = time;
                    return true;
                }
            }
            return false;
        }

        public static ushort GetNumActivePies(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    // Counts the true entries directly, so the result doesn't depend on
                    // PiesCollected. PiesTaken must already exist.
                    return (ushort)(item.PiesTotal - item.PiesTaken.Count(p => p));
                }
            }
            return 0;
        }

        public static bool[] GetTakenPies(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    // Returns the stored array itself, so any writes the caller makes change the
                    // saved state. Returns null when the level has no entry.
                    return item.PiesTaken;
                }
            }
            return null;
        }

        public static ushort GetPiesCollected(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    return item.PiesCollected;
                }
            }
            return 0;
        }

        public static void RegNewPie(ushort LevelID, ushort takenPie)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    // An index at or beyond PiesTotal throws. The count is rebuilt from the array,
                    // so registering the same pie twice still counts it once, and every matching
                    // entry is updated.
                    item.PiesTaken[takenPie] = true;
                    item.PiesCollected = (ushort)item.PiesTaken.Count(p => p);
                }
            }
        }

        public static bool isPieTaken(ushort LevelID, ushort pie)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    return item.PiesTaken[pie];
                }
            }
            return false;
        }

        public static void RegNewPies(ushort LevelID, List<ushort> takenPies)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    foreach (ushort pie in takenPies)
                    {
                        item.PiesTaken[pie] = true;
                    }
                    item.PiesCollected = (ushort)item.PiesTaken.Count(p => p);
                }
            }
        }

        public static ushort GetPiesTotal(ushort LevelID)
        {
            foreach (LevelSaveData item in LevelData)
            {
                if (item.LevelID == LevelID)
                {
                    return item.PiesTotal;
                }
            }
            return 0;
        }

        public static int GetWorldTotalPies()
        {
            return GameTotalPies;
        }

        internal static ushort CurrentTier()
        {
            // In trial mode neither 21 nor 11 is unlockable, so the tier is always 1.
            if(isUnlockable(21))
            {
                return 3;
            }
            else if(isUnlockable(11))
            {
                return 2;
            }
            return 1;
        }

        internal static double TotalProgress()
        {
            double timeComp = 0;
            double totalPies = 0;
            // Averages two parts, each out of 33 levels: the share of levels played and the mean
            // pie share. Eleven levels played with half their pies each give (1/3 + 5.5/33)/2 =
            // 0.25, so 25. A played level with PiesTotal 0 gives 0/0, which is NaN in double
            // arithmetic and makes the result NaN.
            for(ushort i = 1; i <= 33; i++)
            {
                if(isPlayed(i))
                {
                    totalPies += (double)GetPiesCollected(i) / GetPiesTotal(i);
                    timeComp += 1d / 33;
                }
            }
            return Math.Round((timeComp + (totalPies / 33)) / 2 * 100, 2);
        }

        public static bool MusicOn
        {
            get
            {
                return data.musicOn;
            }
            set
            {
                data.musicOn = value;
            }
        }

        public static bool SoundOn
        {
            get
            {
                return data.soundOn;
            }
            set
            {
                data.soundOn = value;
            }
        }

        internal static void ResetAll()
        {
            data = new SaveData();
            UserData.LevelData = new List<LevelSaveData>();
            // Unlocked free and with save false, so nothing is written here.
            UserData.UnlockLevel(1, true, false);
            UserData.UnlockLevel(2, true, false);
            UserData.UnlockLevel(3, true, false);
        }
    }

    public class LevelSaveData
    {
        public ushort LevelID;
        /// <summary>
        /// Null until SetTotalPies sizes it.
        /// </summary>
        public bool[] PiesTaken;
        public ushort PiesCollected;
        public ushort PiesTotal;
        /// <summary>
        /// int.MaxValue means no time recorded yet, and isPlayed and GetBestTime rely on it.
        /// </summary>
        public double BestTime = int.MaxValue;
    }

    public class SaveData
    {
        public ushort Volume;

        public ushort credits;
        public ushort lastComp;
        public ushort t1Comp;
        public ushort t2Comp;
        public ushort t3Comp;
        public ushort deathCount;
        public ushort jumpCount;
        public ushort killCount;

        public bool musicOn = true;
        public bool soundOn = true;
    }
}
