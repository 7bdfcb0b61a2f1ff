/*
 * Stores the list of capture definitions and the output folder as one XML file in the application
 * data folder. Load returns null both when the file is missing and when it cannot be read or
 * parsed, so callers must handle null. Save creates the folder when needed and ignores any
 * failure. GetConfigLastModifyTime returns the file's write time, or 1970-01-01 if that lookup
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace VALREVEX.UnitCapture
{
    [XmlRoot("SaveFile")]
    public class SaveFile
    {
        public SaveFile()
        {
            Captures = new List<Definition>();
            // The default output folder is "VistaNET\Unit Data" under the user's Personal folder.
            // A loaded file's CaptureOutputFolder attribute replaces it.
            CaptureOutputFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "VistaNET", "Unit Data");
        }

        public static DateTime GetConfigLastModifyTime()
        {
            try { return File.GetLastWriteTime(GetConfigFilename()); }
            catch { return new DateTime(1970, 1, 1); }
        }

        public static string GetConfigFilename()
        {
            return Path.Combine(Static.GetAppDataFolder(), "UnitCapture.xml");
        }

        public static SaveFile Load()
        {
            SaveFile s = null;
            FileStream f = null;
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(SaveFile));
                string filename = GetConfigFilename();
                if (File.Exists(filename))
                {
                    // The finally block closes this stream even when Deserialize throws.
                    f = new FileStream(filename, FileMode.Open);
                    s = (SaveFile)reader.Deserialize(f);
                }
            }
            catch
            {
                s = null;
            }
            finally
            {
                if (f != null) f.Close();
            }

            return s;
        }

        /// <summary>
        /// StreamWriter replaces the whole file. Any exception from the directory, the writer or
        /// the serializer is caught and dropped here.
        /// </summary>
        public static void Save(SaveFile sf)
        {
            try
            {
                string filename = GetConfigFilename();
                XmlSerializer writer = new XmlSerializer(typeof(SaveFile));

                // Create directory if it doesn't exist
                FileInfo fi = new FileInfo(filename);
                // Creating a directory that already exists does nothing.
                fi.Directory.Create();

                // Save configuration
                using (StreamWriter f = new StreamWriter(filename))
                    writer.Serialize(f, sf);
            }
            catch
            {
            }
        }

        [XmlArray("Captures")]
        public List<Definition> Captures;

        [XmlAttribute]
        public string CaptureOutputFolder;
    }
}
