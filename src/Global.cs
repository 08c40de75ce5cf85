/*
 * Saves and loads two XML files through an EasyStorage save device: one holds UserData.Data as a
 * SaveData, the other holds UserData.LevelData as a list of LevelSaveData. The save methods return
 * at once in trial mode; otherwise they delete the existing file and, if the device is ready,
 * queue an asynchronous save whose callback runs the serializer. Loading falls back to defaults
 * when a file is missing or anything throws: a new level list with levels 1 to 3 unlocked, or a
 * new SaveData. Every method swallows exceptions, so failures never reach the caller.
 */
using System.Collections.Generic;
using System.IO;
using EasyStorage;
using Microsoft.Xna.Framework.GamerServices;

namespace BallSpill
{
    public class Global
    {

        /// <summary>
        /// Must be assigned before any method here runs. If it is null, the resulting exception is
        /// caught: saves are skipped and loads use their defaults.
        /// </summary>
        public static IAsyncSaveDevice SaveDevice;

        public static string fileName_values = "DataSave.sav";
        public static string fileName_level = "GameSave.sav";
        public static string containerName = "Edgeland_Save";
        public static string containerNameDemo = "Edgeland_Save";

        /// <summary>
        /// Order: remove any existing values file first, then write the new one only if the device
        /// reports ready.
        /// </summary>
        public static void SaveValuesData()
        {
            if(Guide.IsTrialMode){
                return;
            }
            try
            {
                if (SaveDevice.FileExists(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_values))
                    SaveDevice.Delete(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_values);

                if (SaveDevice.IsReady)
                {
                    // The serializer runs inside saveValuesAction, so it reads UserData.Data when
                    // the device invokes the callback.
                    SaveDevice.SaveAsync(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_values, saveValuesAction);
                }
            }
            catch
            {
            }
        }

        public static void SaveLevelData()
        {
            if (Guide.IsTrialMode)
            {
                return;
            }
            try
            {
                if (SaveDevice.FileExists(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_level))
                    SaveDevice.Delete(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_level);

                if (SaveDevice.IsReady)
                {
                    SaveDevice.SaveAsync(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_level, saveLevelAction);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A missing file or any exception gives a fresh list with levels 1, 2 and 3 unlocked. Only
        /// level 3 gets true as the third argument.
        /// </summary>
        public static void LoadLevelData()
        {
            try
            {
                if (SaveDevice.FileExists(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_level))
                {
                    // The callback replaces UserData.LevelData with the deserialized list.
                    SaveDevice.Load(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_level, loadLevelAction);
                }
                else
                {
                    UserData.LevelData = new List<LevelSaveData>();
                    UserData.UnlockLevel(1, true, false);
                    UserData.UnlockLevel(2, true, false);
                    UserData.UnlockLevel(3, true, true);
                }
            }
            catch
            {
                UserData.LevelData = new List<LevelSaveData>();
                UserData.UnlockLevel(1, true, false);
                UserData.UnlockLevel(2, true, false);
                UserData.UnlockLevel(3, true, true);
            }
        }

        /// <summary>
        /// The callbacks are stored in static fields, so each save reuses the same delegate.
        /// </summary>
        private static FileAction saveValuesAction = delegate(Stream stream)
        {
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(SaveData));
            x.Serialize(stream, UserData.Data);
        };

        private static FileAction saveLevelAction = delegate(Stream stream)
        {
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(List<LevelSaveData>));
            x.Serialize(stream, UserData.LevelData);
        };

        private static FileAction loadLevelAction = delegate(Stream stream)
        {
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(List<LevelSaveData>));
            UserData.LevelData = (List<LevelSaveData>)x.Deserialize(stream);
        };

        /// <summary>
        /// This also resets UserData.LevelData to an empty list, so level data has to be loaded
        /// after this call. The method returns whatever the callback assigned to ret by the time
        /// Load returns, or a new SaveData if the file is absent.
        /// </summary>
        public static SaveData LoadValues()
        {
            try
            {
                SaveData ret = new SaveData();
                UserData.LevelData = new List<LevelSaveData>();

                if (SaveDevice.FileExists(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_values))
                    SaveDevice.Load(Guide.IsTrialMode ? containerNameDemo : containerName, fileName_values, delegate(Stream stream)
                    {
                        System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(SaveData));
                        ret = (SaveData)x.Deserialize(stream);
                    });

                return ret;
            }
            catch
            {
                return new SaveData();
            }
        }

        /// <summary>
        /// Does nothing if file p does not exist. Otherwise it deletes p and reloads both values
        /// and level data, so the in-memory state matches storage and the deleted file's defaults
        /// take effect.
        /// </summary>
        internal static void DeleteSave(string p)
        {
            try
            {
                if (SaveDevice.FileExists(Guide.IsTrialMode ? containerNameDemo : containerName, p))
                {
                    SaveDevice.Delete(Guide.IsTrialMode ? containerNameDemo : containerName, p);
                    UserData.Data = LoadValues();
                    LoadLevelData();
                }
            }
            catch
            {
            }
        }

    }
}
