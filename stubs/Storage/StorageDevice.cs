// Small replacement for XNA's StorageDevice, written for this game from its callers: the device
// that EasyStorage selects and hands to Highscores2 is a folder on this machine, by default
// "BallSpill" under the user's local application data. Each container is a subfolder of it.

using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A place to keep saved files: a folder on this machine.
    /// </summary>
    public sealed class StorageDevice
    {
        #region Default folder

        /// <summary>
        /// The name of the game's folder under the user's local application data.
        /// </summary>
        private const string GameFolderName = "BallSpill";

        private static string defaultRootPath;

        /// <summary>
        /// The folder a device made with the parameterless constructor uses. Unset (null), it is
        /// <see cref="GameFolderName"/> under the user's local application data. Tests set it to
        /// a folder of their own so they never touch the user's real saves.
        /// </summary>
        public static string DefaultRootPath
        {
            get
            {
                if (!string.IsNullOrEmpty(defaultRootPath))
                {
                    return defaultRootPath;
                }
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    GameFolderName);
            }
            set { defaultRootPath = value; }
        }

        #endregion

        #region Device

        /// <summary>
        /// A device on the folder <see cref="DefaultRootPath"/> names now.
        /// </summary>
        public StorageDevice()
            : this(DefaultRootPath)
        {
        }

        /// <summary>
        /// A device on the given folder. It is made when first written to.
        /// </summary>
        public StorageDevice(string rootPath)
        {
            if (string.IsNullOrEmpty(rootPath))
            {
                throw new ArgumentException("A device needs a folder.", "rootPath");
            }
            RootPath = Path.GetFullPath(rootPath);
        }

        /// <summary>
        /// The full path of the device's folder.
        /// </summary>
        public string RootPath { get; private set; }

        /// <summary>
        /// The full path of a container's folder on this device. A container name is one plain
        /// folder name: it may not be empty, ".", "..", or hold a path separator or a character
        /// that is not allowed in file names.
        /// </summary>
        public string GetContainerPath(string containerName)
        {
            return Path.Combine(RootPath, CheckName(containerName, "containerName"));
        }

        /// <summary>
        /// Checks that a container or file name is one plain name and gives it back.
        /// </summary>
        internal static string CheckName(string name, string parameter)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == ".." ||
                name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                name.IndexOf('/') >= 0 || name.IndexOf('\\') >= 0)
            {
                throw new ArgumentException("Not a plain file or folder name: \"" + name + "\".", parameter);
            }
            return name;
        }

        #endregion
    }
}
