// Stand-in for the dialogue plug-in (namespace PixelCrushers.DialogueSystem): keeps the language code last set.
namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
        public static string CurrentLanguage { get; private set; } = "";

        public static void SetLanguage(string language)
        {
            CurrentLanguage = language;
        }
    }
}
