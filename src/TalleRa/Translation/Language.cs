/*
 * Holds translation data: a list of language files, and for each language a font and name-to-text
 * pairs.
 */
namespace TalleRa.Translation
{
    public struct LanguageFile
    {
        public string filename;
        public string language;
    }

    public struct LanguageInfo
    {
        public LanguageFile[] LanguageFileList;
    }

    public struct Translation
    {
        public string name;
        public string text;
    }

    public struct LanguageTexts
    {
        public string language;
        public string font;
        
        public Translation[] translations;
    }
}
