/*
 * Keeps a string-keyed store of telegram byte arrays in formatsignature.xml under the application
 * path, serialized through SerializableDictionary. The constructor loads the file, and loadFile
 * renames each key that lacks the FORMATLENGHTFIELDSTRING marker by appending the marker plus "0".
 * Keys are built as manufacturer + formatSignature + marker + "1" or "0", where the digit records
 * whether an LF field was found. addFormatData writes such a key and saves the whole file, and
 * getFormatData tries the "1" key before the "0" key. copyStandardSignatures merges a second file
 * into the list without replacing existing keys, and file or serialization errors are swallowed
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Schema;
using System.Linq;

namespace TalleRa.WMBus
{
    /// <summary>
    /// Class for Ausgabe der Formatsignatur und der Version
    /// </summary>
    public class Format_Signature_Result
    {
        /// <summary>
        /// Formatsignatur
        /// </summary>
        public byte[] formatSignature;

        /// <summary>
        /// Version; 0 oder 1
        /// </summary>
        public int version;
    }


    /// <summary>
    /// Klasse für die Verwaltung der Formatsignaturen die gespeichert werden
    /// </summary>
    [Serializable]
    public class Format_Signature
    {
        #region Constructur/Destructor

        /// <summary>
        /// Debug String for Readoutsnummber before implementation of LF-Field
        /// </summary>
        private const string FORMATLENGHTFIELDSTRING = "VFTLF";

        /// <summary>
        /// Dictionary für Formatsignaturenliste
        /// </summary>
        SerializableDictionary<string, byte[]> formatSignatureList;

        /// <summary>
        /// Dictionary für neue Formatsignaturenliste
        /// </summary>
        SerializableDictionary<string, byte[]> formatSignatureList_Standard;

        /// <summary>
        /// Serializer
        /// </summary>
        XmlSerializer SerializerObj;


        /// <summary>
        /// Pfad zu den Anwendungsdateien
        /// </summary>
        string appPath;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="appPath">Pfad zu den Anwendungsdateien</param>
        public Format_Signature(string appPath)
        {
            // Starts empty so the object is still usable when loadFile cannot read the file.
            this.formatSignatureList = new SerializableDictionary<string, byte[]>();
            this.appPath = appPath;
            // One serializer serves both the main file and the standard file, since both hold the
            // same dictionary type.
            SerializerObj = new XmlSerializer(typeof(SerializableDictionary<string, byte[]>));
            // Loading happens only here and in explicit loadFile calls, so entries written to the
            // file later by another instance are not seen until loadFile runs again.
            this.loadFile();
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~Format_Signature()
        {
            // The finalizer writes the current in-memory list back to the file, overwriting
            // whatever the file holds at that moment.
            this.saveFile();
        }

        /// <summary>
        /// Löscht alles gespeicherten Formatsignaturen. BIS auf Standard-Signaturen
        /// </summary>
        public void resetSignatureData()
        {
            // The file name is appended directly to appPath, so appPath must end with a directory
            // separator; File.Delete does not throw when the file is absent.
            File.Delete(appPath + "formatsignature.xml");
            // Clears every entry in memory; the file is not rewritten here, so it stays deleted
            // until the next save.
            this.formatSignatureList.Clear();
        }

        #endregion

        #region Filemanagement

        /// <summary>
        /// Lädt das Format_Signatur-File
        /// </summary>
        public void loadFile()
        {
            // Any failure, such as a missing or malformed file, is swallowed before the assignment
            // below, so the list keeps the entries it had before the call.
            try
            {
                FileStream myFileStream = new FileStream(appPath + "formatsignature.xml", FileMode.Open, FileAccess.Read, FileShare.Read);
                // The deserialized dictionary replaces the current list entirely rather than being
                // merged into it.
                formatSignatureList = (SerializableDictionary<string, byte[]>)SerializerObj.Deserialize(myFileStream);
                myFileStream.Close();

                #region IMPLEMENT READOUT-MODE
                string key = "";

                // Keys are gathered first and changed afterwards, because adding or removing
                // entries while enumerating the dictionary's Keys would throw.
                List<string> toUpdate = new List<string>();
                for (int i = 0; i < formatSignatureList.Keys.Count; i++)
                {
                    key = formatSignatureList.Keys.ElementAt(i);
                    // Keys that already contain the marker anywhere are left unchanged.
                    if (!key.Contains(FORMATLENGHTFIELDSTRING))
                        toUpdate.Add(formatSignatureList.Keys.ElementAt(i));
                }

                byte[] tmp;
                foreach (string keyToUpdate in toUpdate)
                {
                    tmp = formatSignatureList[keyToUpdate];
                    // The old key is removed before the check, so if the marked key already exists
                    // the unmarked entry is dropped and the marked value kept. Example: key "AB12"
                    // becomes "AB12" + FORMATLENGHTFIELDSTRING + "0" holding the same bytes.
                    formatSignatureList.Remove(keyToUpdate);
                    if (!formatSignatureList.ContainsKey(keyToUpdate + FORMATLENGHTFIELDSTRING + "0"))
                        formatSignatureList.Add(keyToUpdate + FORMATLENGHTFIELDSTRING + "0", tmp);
                }
                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// laden der Standard Formatsignaturen
        /// </summary>
        /// <param name="path_filename"></param>
        private void loadFileStandard(string path_filename)
        {
            try
            {
                FileStream myFileStream = new FileStream(appPath + path_filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                // Replaces formatSignatureList_Standard; on failure the field keeps its previous
                // value, which is null if no standard file was ever loaded.
                formatSignatureList_Standard = (SerializableDictionary<string, byte[]>)SerializerObj.Deserialize(myFileStream);
                myFileStream.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// hinzufügen der Standard Formatsignaturen zu gespeichertern Formatsignaturen
        /// </summary>
        /// <param name="path_filename"></param>
        public void copyStandardSignatures(string path_filename)
        {
            try
            {
                // If loading failed and the standard list is still null, the access below throws
                // and the catch ends the method without saving.
                this.loadFileStandard(path_filename);

                Dictionary<string, byte[]>.KeyCollection tmp = this.formatSignatureList_Standard.Keys;
                string[] values = tmp.ToArray<string>();

                foreach (string element in values)
                {
                    // Existing entries win: a standard signature is added only for a key the list
                    // does not hold yet, so stored data is never overwritten by the standard file.
                    if (!this.formatSignatureList.ContainsKey(element))
                        this.formatSignatureList.Add(element, this.formatSignatureList_Standard[element]);
                }

                // Saves only when the whole merge finished without an exception.
                this.saveFile();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sichert die Formatsignaturen in die Datei "formatsignature.xml"
        /// </summary>
        private void saveFile()
        {
            try
            {
                // StreamWriter creates or overwrites the file, so every save replaces it with the
                // full list in memory.
                TextWriter tw = new StreamWriter(appPath + "formatsignature.xml");
                SerializerObj.Serialize(tw, this.formatSignatureList);
                tw.Close();
            }
            catch
            {
            }
        }

        #endregion

        #region GetterSetter

        /// <summary>
        /// Fügt ein Datensatz der Liste hinzu
        /// </summary>
        /// <param name="manufacturer">Hersteller des Sensor als Text</param>
        /// <param name="formatSignature">Formatsignatur als Text</param>
        /// <param name="data">Telegrammdaten</param>
        /// <param name="LF_Found">LF-Field gefunden bei Mbus-Readout</param>
        public void addFormatData(string manufacturer, string formatSignature, byte[] data, bool LF_Found)
        {
            try
            {
                // Stores a copy, so later changes to the caller's array do not alter the stored
                // entry; null data throws and the catch leaves the list unchanged.
                byte[] output = new byte[data.Length];

                Array.Copy(data, output, data.Length);

                string version = "";
                // Example: manufacturer "M" and signature "S" with LF found give the key "MS" +
                // FORMATLENGHTFIELDSTRING + "1"; without LF the last character is "0".
                if (LF_Found)
                    version = FORMATLENGHTFIELDSTRING + "1";
                else
                    version = FORMATLENGHTFIELDSTRING + "0";

                // An existing entry under the same key is replaced, so the newest telegram for a
                // signature and LF state is the one kept.
                if (!this.formatSignatureList.ContainsKey(manufacturer + formatSignature + version))
                    this.formatSignatureList.Add(manufacturer + formatSignature + version, output);
                else
                    this.formatSignatureList[manufacturer + formatSignature +version] = output;

                // Every add rewrites the whole file.
                this.saveFile();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gibt die Telegrammdaten zur passenden Formatsignatur zurück
        /// </summary>
        /// <param name="manufacturer">Hersteller des Sensor als Text</param>
        /// <param name="formatSignature">Formatsignatur als Text</param>
        /// <returns>Telegramm</returns>
        public Format_Signature_Result getFormatData(string manufacturer, string formatSignature)
        {
            byte[] tmpByteArray = new byte[0];
            // The LF-found key is looked up first, so when both variants exist the "1" entry is
            // returned with version 1.
            string versionString = FORMATLENGHTFIELDSTRING + "1";
            string versionString0 = FORMATLENGHTFIELDSTRING + "0";

            Format_Signature_Result tmp = new Format_Signature_Result();
            tmp.formatSignature = new byte[0];
            // Result when nothing matches: an empty array with version 1, so callers must check
            // the array length to tell a hit from a miss.
            tmp.version = 1;

            try
            {
                if (this.formatSignatureList.TryGetValue(manufacturer + formatSignature + versionString, out tmpByteArray))
                {
                    tmp.formatSignature = new byte[tmpByteArray.Length];
                    // Returns a copy, so callers cannot change the stored bytes through the
                    // result.
                    Array.Copy(tmpByteArray, tmp.formatSignature, tmpByteArray.Length);
                    tmp.version = 1;
                }
                else if (this.formatSignatureList.TryGetValue(manufacturer + formatSignature + versionString0, out tmpByteArray))
                {
                    tmp.formatSignature = new byte[tmpByteArray.Length];
                    Array.Copy(tmpByteArray, tmp.formatSignature, tmpByteArray.Length);
                    // Version 0 marks that the entry came from the key stored without an LF field.
                    tmp.version = 0;
                }
                else
                    tmp.formatSignature = new byte[0];
            }
            catch
            {
                // Any exception yields the same empty result as a miss.
                tmp.formatSignature = new byte[0];
                tmp.version = 1;
            }

            return tmp;
        }
        #endregion
    }    
}
