/*
 * Finds a folder of XML language files, records each file's language name, and loads one
 * language's named strings for lookup by key. The constructors scan the folder at once through
 * loadLanguageFiles, filling myFiles with name and path pairs. loadLanguage picks a file by that
 * name and parses its text entries into myTexts, which getText searches. One XmlDocument is reused
 * for every parse, so each load replaces whatever the previous one left in it. Until loadLanguage
 * has run, getText returns its default.
 */
using System;
using System.Xml;

namespace TalleRa.Translation
{
    public class LanguageReader
    {
        /// <summary>
        /// Shared parser; after construction it still holds the last file scanned, which
        /// loadLanguage relies on when no name matches.
        /// </summary>
        private XmlDocument myDoc;
        private LanguageTexts  myTexts;
        private LanguageInfo myFiles;
        /// <summary>
        /// Folder name used to build every candidate path; the two-argument constructor replaces
        /// it.
        /// </summary>
        private string language_direc = "Languages";
        private string localAppPath;

        public LanguageReader(String appPath)
        {
            localAppPath = appPath;
            this.myDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by a
            // language file.
            this.myDoc.XmlResolver = null;
            this.loadLanguageFiles();
        }

        public LanguageReader(String appPath, String directory)
        {
            this.localAppPath = appPath;
            this.language_direc = directory;
            this.myDoc = new XmlDocument();
            this.myDoc.XmlResolver = null;
            this.loadLanguageFiles();
        }

        /// <summary>
        /// Checks up to four locations in order and uses the first that exists: the folder as
        /// given, then under appPath, then under the current directory, then under appPath's
        /// parent. With appPath "C:\App\bin", the last candidate is "C:\App\Languages". If none
        /// exists, the list is empty.
        /// </summary>
        private void loadLanguageFiles()
        {
            LanguageInfo lInfo = new LanguageInfo();
            String[] fileNames;
            LanguageFile lf;
            String dir = language_direc;

            if (System.IO.Directory.Exists(dir))
            {
                // Every file in the folder is parsed, whatever its extension, so each one must be
                // a language XML file with a Language element.
                fileNames = System.IO.Directory.GetFiles(dir);
                lInfo.LanguageFileList = new LanguageFile[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lf = new LanguageFile();
                    lf.language = this.loadLanguageFromFile(fileNames[i]);
                    lf.filename = fileNames[i];
                    lInfo.LanguageFileList[i] = lf;
                }

            }
            else if (System.IO.Directory.Exists(localAppPath + "\\" + language_direc))
            {
                dir = this.localAppPath + "\\" + language_direc;
                fileNames = System.IO.Directory.GetFiles(dir);
                lInfo.LanguageFileList = new LanguageFile[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lf = new LanguageFile();
                    lf.language = this.loadLanguageFromFile(fileNames[i]);
                    lf.filename = fileNames[i];
                    lInfo.LanguageFileList[i] = lf;
                }
            }
            else if (System.IO.Directory.Exists(System.Environment.CurrentDirectory + "\\" + language_direc))
            {
                dir = System.Environment.CurrentDirectory + "\\" + language_direc;
                fileNames = System.IO.Directory.GetFiles(dir);
                lInfo.LanguageFileList = new LanguageFile[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lf = new LanguageFile();
                    lf.language = this.loadLanguageFromFile(fileNames[i]);
                    lf.filename = fileNames[i];
                    lInfo.LanguageFileList[i] = lf;
                }
            }
            else if (System.IO.Directory.Exists(localAppPath.Substring(0, localAppPath.LastIndexOf('\\')) + "\\" + language_direc))
            {
                dir = localAppPath.Substring(0, localAppPath.LastIndexOf('\\')) + "\\" + language_direc;
                fileNames = System.IO.Directory.GetFiles(dir);
                lInfo.LanguageFileList = new LanguageFile[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    lf = new LanguageFile();
                    lf.language = this.loadLanguageFromFile(fileNames[i]);
                    lf.filename = fileNames[i];
                    lInfo.LanguageFileList[i] = lf;
                }
            }
            else
            {
                lInfo.LanguageFileList = new LanguageFile[0];
            }
            this.myFiles = lInfo;
        }


        /// <summary>
        /// Returns the name attribute of the first Language element; loading here overwrites myDoc.
        /// </summary>
        private String loadLanguageFromFile(String file)
        {
            this.myDoc.Load(file);
            XmlNodeList myNodeList = this.myDoc.GetElementsByTagName("Language");
            XmlAttributeCollection xAttC = myNodeList.Item(0).Attributes;
            XmlNode node = xAttC.GetNamedItem("name");
            String s = node.InnerText;
            return s;
        }


        public LanguageTexts loadLanguage(String language)
        {
            XmlNodeList myNodeList, myTranslations;
            XmlNode myNode;
            XmlAttributeCollection xAttC;
            XmlNode att;
            LanguageTexts texts = new LanguageTexts();
            Translation trans;

            // The first file whose language name equals the argument wins. If none matches,
            // nothing is loaded and the document already in myDoc is parsed instead.
            for (int i = 0; i < this.myFiles.LanguageFileList.Length; i++)
            {
                if (this.myFiles.LanguageFileList[i].language.Equals(language))
                {
                    this.myDoc.Load(this.myFiles.LanguageFileList[i].filename);
                    break;
                }
            }

            myNodeList = this.myDoc.GetElementsByTagName("Language");
            xAttC = myNodeList.Item(0).Attributes;
            att = xAttC.GetNamedItem("name");
            texts.language = att.InnerText;
            att = xAttC.GetNamedItem("font");
            texts.font = att.InnerText;
            myNode = myNodeList.Item(0);
            // Only the first child of Language is read as the container of entries.
            myNode = myNode.ChildNodes.Item(0);
            // The array is sized to all children, so a child that is not a text element leaves its
            // slot at the default, with a null name.
            texts.translations = new Translation[myNode.ChildNodes.Count];
            myTranslations = myNode.ChildNodes;
            for (int i = 0; i < myTranslations.Count; i++)
            {
                trans = new Translation();
                if (myTranslations[i].LocalName.Equals("text"))
                {
                    xAttC = myTranslations[i].Attributes;
                    att = xAttC.GetNamedItem("name");
                    trans.name = att.InnerText;
                    trans.text = myTranslations[i].InnerText;
                    // InnerXml keeps inline markup and entity escapes, which replaceXMLQuotes then
                    // turns back into plain characters, so "A &amp; B" becomes "A & B".
                    trans.text = myTranslations[i].InnerXml;
                    trans.text = this.replaceXMLQuotes(trans.text);
                    texts.translations[i] = trans;
                }
            }
            this.myTexts = texts;
            return texts;

        }


        private String replaceXMLQuotes(String text)
        {
            text = text.Replace("&lt;", "<");
            text = text.Replace("&gt;", ">");
            text = text.Replace("&quot;", "\"");
            text = text.Replace("&apos;", "'");
            // This runs last so that an escaped entity is not decoded twice: "&amp;lt;" becomes
            // "&lt;", not "<".
            text = text.Replace("&amp;", "&");
            // Turns the two-character sequence backslash n into the platform newline.
            text = text.Replace("\\n", System.Environment.NewLine);
            return text;
        }


        public LanguageTexts getLastLoadedLanguage()
        {
            return this.myTexts;
        }


        public LanguageInfo getInfo()
        {
            return this.myFiles;
        }

        /// <summary>
        /// Replaces the file list that the next loadLanguage call searches.
        /// </summary>
        public void setInfo(LanguageInfo lInfo)
        {
            this.myFiles=lInfo;
        }


        /// <summary>
        /// Returns the text of the first entry whose name equals key. It returns "undefined" when
        /// the key is absent or no language has been loaded, and skips the default slots left by
        /// non-text children.
        /// </summary>
        public String getText(String key)
        {
            String returnstr = "undefined";
            if (this.myTexts.translations != null)
            {
                for (int i = 0; i < this.myTexts.translations.Length; i++)
                {
                    if (this.myTexts.translations[i].name != null && this.myTexts.translations[i].name.Equals(key))
                    {
                        returnstr = this.myTexts.translations[i].text;
                        break;
                    }
                }
            }
            return returnstr;
        }
    }
}
