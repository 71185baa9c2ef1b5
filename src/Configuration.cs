/*
 * Reads and writes settings in an INI file through one shared IniFile instance, and turns the raw
 * string values into typed ones. ReadValue lets any exception from the INI layer reach the caller,
 * and ReadValue_Safe turns it into null. GetConfigSetting builds on ReadValue, so both read errors
 * and parse errors reach its caller.
 */
using System;
using System.Windows.Forms;

using GTA;
using GTA.Math;
using GTA.Native;
using Ini;

using Network;
using ZMStatsBackend;

public class Configuration {
    /// <summary>
    /// The path is relative, so it resolves against the process working directory. The instance is
    /// created once and shared by every read and write.
    /// </summary>
    public static IniFile ini = new IniFile (@"scripts\GTAV_Zombie.ini");
    public static void WriteValue (string section, string key, string value) => ini.IniWriteValue (section, key, value); 
    public static string ReadValue (string section, string key) => ini.IniReadValue (section, key);
    public static string ReadValue_Safe (string section, string key) {
        try {
            return ini.IniReadValue (section, key);
        } catch {
            return null;
        }
    }

    /// <summary>
    /// Only bool, int, uint, string and double are handled; any other T throws ArgumentException.
    /// Each branch parses the raw text with Convert, so text that does not parse throws
    /// FormatException; for bool, for example, only true or false in any letter case is accepted.
    /// The value goes through Convert.ChangeType and a cast from object because a concrete value
    /// cannot be cast straight to T.
    /// </summary>
    public static T GetConfigSetting<T> (string section, string key) {
        var type = typeof (T);
        if (type == typeof (bool)) {
            var ret = Convert.ToBoolean (Configuration.ReadValue (section, key));
            return (T) Convert.ChangeType (ret, typeof (T));
        }
        else if (type == typeof (int)) {
            var ret = Convert.ToInt32 (Configuration.ReadValue (section, key));
            return (T) Convert.ChangeType (ret, typeof (T));
        }
        else if (type == typeof (uint)) {
            var ret = Convert.ToUInt32 (Configuration.ReadValue (section, key));
            return (T) Convert.ChangeType (ret, typeof (T));
        }
        else if (type == typeof (string)) {
            var ret = Configuration.ReadValue (section, key);
            return (T) Convert.ChangeType (ret, typeof (T));
        }
        else if (type == typeof (double)) {
            var ret = Convert.ToDouble (Configuration.ReadValue (section, key));
            return (T) Convert.ChangeType (ret, typeof (T));
        }
        else {
            throw new ArgumentException ("Not a known type.");
        }
    }
}
