using System;
using System.Collections;
using Microsoft.Win32;

namespace VALREVEX.Registry {
  /// <summary>
  /// Registry management class. This technique makes this class general and closed for modification
  /// but open for registry creation. If we end up using only one registry folder we could make
  /// this static instead of generic, but then the class would not be closed for modification.
  /// Also, the builder for generating complex hierarchical registry objects would not be thread safe.
  /// </summary>
  /// <typeparam name="T">The type that stored values are converted to</typeparam>
  internal class GE<T> where T : System.IConvertible {
    //registry key prefix
    private static String key_ = @"Software\GE\H7Engine";

    /// <summary>
    /// Read a key in the registry
    /// </summary>
    /// <param name="key">
    /// The key indicates which subkey under the application's registry folder
    /// represents the folder in the registry to be manipulated. An example key would be "Network\Timeouts"
    /// </param>
    /// <param name="subkey">
    /// subkey contains the name of one value in the registry that will be read, an example subkey would be
    /// "Server_Synch_Period"
    /// </param>
    /// <param name="defval">
    /// The value that will be returned if we can not find the value requested
    /// </param>
    /// <returns>
    /// If the registry has a value named subkey under the folder given by key, then return that value converted to T,
    /// otherwise return defval. Note an exception is thrown if key exists and the value exists under subkey
    /// but it can't be converted to T.
    /// </returns>
    public static T GetKey(string key, string subkey, T defval) {

      // defval is passed as the GetValue default too, so a missing value also goes through
      // ChangeType. A missing key skips conversion entirely.
      T retVal = defval;
      RegistryKey subkeyc = null;
      // Every path is rooted at a fixed HKCU prefix. An empty or null key reads values directly
      // under that prefix.
      string fullname = key_;

      if (!String.IsNullOrEmpty(key))
        fullname += "\\" + key;

      try {
        // The key is opened read-only. A missing key gives null, not an exception.
        subkeyc = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(fullname);
        if (subkeyc != null) {
          // A stored value that cannot convert to T throws to the caller; the finally block still
          // closes the key.
          retVal = (T)Convert.ChangeType(subkeyc.GetValue(subkey, retVal), typeof(T));
        }

      } finally {
        if (subkeyc != null)
          subkeyc.Close();
      }

      return retVal;
    }

    /// <summary>
    /// Write a key in the registry
    /// </summary>
    /// <param name="key">
    /// The key indicates which subkey under the application's registry folder
    /// represents the folder in the registry to be manipulated. An example key would be "Network\Timeouts"
    /// </param>
    /// <param name="subkey">
    /// subkey contains the name of one value in the registry that will be written, an example subkey would be
    /// "Server_Synch_Period"
    /// </param>
    /// <param name="newval">The value to write</param>
    public static void SetKey(string key, string subkey, T newval) {

      RegistryKey subkeyc = null; // The specified registry subkey opened for writing
      string fullname = key_;     // we will append "\key" to get a full registry key name

      // Generate the path to will end up being mapped to a subkey somewhere in the registry
      // This is a series of folder names appended together
      if (!String.IsNullOrEmpty(key)) {
        fullname += "\\" + key;
      }


      try {
        //Create a new path to the subkey, or access the pre-existing key without changing it
        //(that's the nice thing about CreateSubKey) and it doesn't clobber key info for an existing
        //key,so it is nice and friendly that way.
        subkeyc = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(fullname);
        if (subkeyc != null) {

          //write-back the value
          subkeyc.SetValue(subkey, newval);
        }
      } finally {
        if (subkeyc != null) {
          subkeyc.Close();
        }
      }
    }

    /// <summary>
    /// Returns a hashtable of all the names and values under a given key
    /// </summary>
    /// <param name="key">
    /// a key pointing to a registry key under the application's registry folder
    /// </param>
    /// <param name="subkey">
    /// a subkey pointing to a registry subkey under key
    /// </param>
    /// <returns>
    /// A hashtable of all the names and values under key\subkey
    /// </returns>
    public static Hashtable GetKeys(string key, string subkey) {
      Hashtable retVal = new Hashtable();
      RegistryKey subkeyc = null;
      string fullname = key_;

      if (!String.IsNullOrEmpty(key))
        fullname += "\\" + key;
      // Unlike GetKey, the subkey here is a further folder, not a value name.
      if (!String.IsNullOrEmpty(subkey))
        fullname += "\\" + subkey;

      try {
        subkeyc = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(fullname); // open the key readonly
        if (subkeyc != null) {
          string[] names = subkeyc.GetValueNames();                          // get an array of names
          foreach (string name in names) {
            try {
              // Values that will not convert to T are skipped, so the table may hold fewer entries
              // than the key.
              retVal[name] = (T)Convert.ChangeType(subkeyc.GetValue(name), typeof(T));  // can throw type conversion for firmware height value(float type)
            } catch {}
          }
        }
      } finally {
        if (subkeyc != null)
          subkeyc.Close();
      }
      return retVal;
    }

    /// <summary>
    /// Write a named value into a key in the registry
    /// </summary>
    /// <param name="key">
    /// The key indicates which subkey under the application's registry folder
    /// represents the folder in the registry to be manipulated. An example key would be "Network\Timeouts"
    /// </param>
    /// <param name="subkey">
    /// subkey names a folder under key that will hold the value
    /// </param>
    /// <param name="name">The name of the value to write</param>
    /// <param name="newval">The value to write</param>
    public static void AddToKeys(string key, string subkey, string name, T newval) {

      RegistryKey subkeyc = null; // The specified registry subkey opened for writing
      string fullname = key_;     // we will append "\key" to get a full registry key name

      // Generate the path to will end up being mapped to a subkey somewhere in the registry
      // This is a series of folder names appended together
      if (!String.IsNullOrEmpty(key)) {
        fullname += "\\" + key;
      }
      if (!String.IsNullOrEmpty(subkey)) {
        fullname += "\\" + subkey;
      }

      try {
        //Create a new path to the subkey, or access the pre-existing key without changing it
        //(that's the nice thing about CreateSubKey) and it doesn't clobber key info for an existing
        //key,so it is nice and friendly that way.
        subkeyc = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(fullname);
        if (subkeyc != null) {

          //write-back the value
          subkeyc.SetValue(name, newval);
        }
      } finally {
        if (subkeyc != null) {
          subkeyc.Close();
        }
      }
    }

    public static void DeleteFromKeys(string key, string subkey, string name) {

      RegistryKey subkeyc = null; // The specified registry subkey opened for deleting
      string fullname = key_;     // we will append "\key" to get a full registry key name

      // Generate the path to will end up being mapped to a subkey somewhere in the registry
      // This is a series of folder names appended together
      if (!String.IsNullOrEmpty(key)) {
        fullname += "\\" + key;
      }
      if (!String.IsNullOrEmpty(subkey)) {
        fullname += "\\" + subkey;
      }

      try {
        //Open the existing key for writing
        subkeyc = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(fullname, true);
        if (subkeyc != null) {

          //delete the value
          subkeyc.DeleteValue(name);
        }
      } finally {
        if (subkeyc != null) {
          subkeyc.Close();
        }
      }
    }
  }
}
