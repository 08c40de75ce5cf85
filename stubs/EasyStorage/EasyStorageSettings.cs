// Small replacement for the language settings of the EasyStorage save library, written for this
// game from its callers. No prompts are shown on this machine, so the choice changes nothing.

namespace EasyStorage
{
    /// <summary>
    /// A language the save library's prompts may use.
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// English.
        /// </summary>
        English,
    }

    /// <summary>
    /// Settings of the save library.
    /// </summary>
    public static class EasyStorageSettings
    {
        /// <summary>
        /// Sets the languages the library's prompts may use. No prompt is ever shown, so only
        /// the argument is checked.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
            if (languages == null || languages.Length == 0)
            {
                throw new System.ArgumentException("At least one language is needed.", "languages");
            }
        }
    }
}
