// Small working replacement for the EasyStorage save library, written for this game from its
// callers. A save device is a game component: PromptForDevice only asks for a device, and the
// device (a StorageDevice folder on this machine) is selected and DeviceSelected raised from a
// later Update, on the game thread. Files are kept per container in a subfolder of the device.
// Load runs its action before returning and lets every error through to the caller; SaveAsync
// writes at once on the calling thread.

using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    /// <summary>
    /// Reads or writes one file's contents through the given stream.
    /// </summary>
    public delegate void FileAction(Stream stream);

    /// <summary>
    /// A save device the game reads and writes files through.
    /// </summary>
    public interface IAsyncSaveDevice
    {
        /// <summary>
        /// True once a device is selected and files can be used.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Whether a file exists in a container.
        /// </summary>
        bool FileExists(string containerName, string fileName);

        /// <summary>
        /// Deletes a file from a container; true if there was one to delete.
        /// </summary>
        bool Delete(string containerName, string fileName);

        /// <summary>
        /// Opens a file for reading and runs the action on it before returning. A missing file
        /// and any error in the action reach the caller.
        /// </summary>
        void Load(string containerName, string fileName, FileAction loadAction);

        /// <summary>
        /// Writes a file with the action, replacing any file of that name.
        /// </summary>
        void SaveAsync(string containerName, string fileName, FileAction saveAction);
    }

    /// <summary>
    /// What a save device does after its event handlers have run.
    /// </summary>
    public enum SaveDeviceEventResponse
    {
        /// <summary>
        /// Show no prompt to the player.
        /// </summary>
        Silence,
    }

    /// <summary>
    /// Data for save device events that let the handler choose the response.
    /// </summary>
    public class SaveDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// What the device does after the handlers have run.
        /// </summary>
        public SaveDeviceEventResponse Response { get; set; }
    }

    /// <summary>
    /// A save device kept as a game component; its Update completes the device selection.
    /// </summary>
    public abstract class SaveDevice : GameComponent, IAsyncSaveDevice
    {
        #region Fields and events

        /// <summary>
        /// The selected device, or null until <see cref="DeviceSelected"/> has been raised.
        /// </summary>
        public StorageDevice storageDevice;

        private bool promptRequested;

        /// <summary>
        /// Raised from Update, on the game thread, once a device is selected.
        /// </summary>
        public event EventHandler DeviceSelected;

#pragma warning disable 0067
        /// <summary>
        /// Raised when the player cancels the device choice. On this machine the choice is never
        /// shown and always succeeds, so this is never raised.
        /// </summary>
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;

        /// <summary>
        /// Raised when the selected device is removed. A folder on this machine is not removed,
        /// so this is never raised.
        /// </summary>
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
#pragma warning restore 0067

        #endregion

        #region Device selection

        /// <summary>
        /// Creates a save device with no device selected yet. It is not tied to a game until
        /// added to a game's components.
        /// </summary>
        protected SaveDevice()
            : base(null)
        {
        }

        /// <summary>
        /// Asks for a device. The device is selected and <see cref="DeviceSelected"/> raised on
        /// a later <see cref="Update"/>, never inside this call.
        /// </summary>
        public void PromptForDevice()
        {
            promptRequested = true;
        }

        /// <summary>
        /// Completes an asked-for device selection: sets <see cref="storageDevice"/> to the
        /// folder <see cref="StorageDevice.DefaultRootPath"/> names, then raises
        /// <see cref="DeviceSelected"/>.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (promptRequested)
            {
                promptRequested = false;
                storageDevice = new StorageDevice();
                EventHandler handler = DeviceSelected;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            base.Update(gameTime);
        }

        #endregion

        #region Files

        /// <summary>
        /// True once a device is selected.
        /// </summary>
        public bool IsReady
        {
            get { return storageDevice != null; }
        }

        /// <summary>
        /// Whether a file exists in a container. Throws if no device is selected.
        /// </summary>
        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(GetFilePath(containerName, fileName));
        }

        /// <summary>
        /// Deletes a file from a container; true if there was one to delete. Throws if no device
        /// is selected.
        /// </summary>
        public bool Delete(string containerName, string fileName)
        {
            string path = GetFilePath(containerName, fileName);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }

        /// <summary>
        /// Opens a file for reading and runs the action on it before returning. Throws if no
        /// device is selected or the file is missing, and lets any error of the action through.
        /// </summary>
        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = new FileStream(GetFilePath(containerName, fileName),
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                loadAction(stream);
            }
        }

        /// <summary>
        /// Writes a file with the action, at once, on the calling thread. The action writes to a
        /// temporary file that then replaces the old one, so a failed write leaves the old file
        /// as it was; the error reaches the caller. Throws if no device is selected.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            string path = GetFilePath(containerName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temporary = path + ".tmp";
            try
            {
                using (FileStream stream = new FileStream(temporary, FileMode.Create, FileAccess.Write,
                    FileShare.None))
                {
                    saveAction(stream);
                }
                File.Move(temporary, path, true);
            }
            finally
            {
                if (File.Exists(temporary))
                {
                    File.Delete(temporary);
                }
            }
        }

        /// <summary>
        /// The full path of a file in a container on the selected device.
        /// </summary>
        private string GetFilePath(string containerName, string fileName)
        {
            if (storageDevice == null)
            {
                throw new InvalidOperationException("No storage device is selected.");
            }
            return Path.Combine(storageDevice.GetContainerPath(containerName),
                StorageDevice.CheckName(fileName, "fileName"));
        }

        #endregion
    }

    /// <summary>
    /// The save device shared by every player of the game.
    /// </summary>
    public class SharedSaveDevice : SaveDevice
    {
        /// <summary>
        /// Creates the shared save device with no device selected yet.
        /// </summary>
        public SharedSaveDevice()
        {
        }
    }
}
