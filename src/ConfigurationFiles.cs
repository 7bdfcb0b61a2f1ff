using System;
using System.IO;

namespace VALREVEX
{
    /// <summary>
    /// This class provides a simple mechanism to locate relevant data files or folders
    /// At this time all VistaNET components assume that the Configuration folder and Data subfolder 
    /// are in the same document and settings sub folder
    /// ie, all components expect the document and settings folder to contain the subfolder VistaNET\Data and VistaNET\Configuration
    /// </summary>
    public static class ConfigurationFiles
    {
        /// <summary>
        /// Resolves under the roaming ApplicationData folder of the current user, so each Windows
        /// user gets a separate VistaNET folder.
        /// </summary>
        public static string VistaNETConfigFolder
        {
            get { 
                return Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VistaNET"); 
            }
        }
        /// <summary>
        /// Only builds the path and does not check that the file or its folder exists.
        /// </summary>
        public static string UnitCaptures
        {
            get { return Path.Combine(VistaNETConfigFolder, "UnitCaptures.xml"); }
        }
      
    }
}
