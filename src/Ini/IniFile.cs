/*
 * Wraps the Windows profile-string API around one INI path fixed at construction; each read or
 * write goes straight to that file on disk by section and key, with nothing cached in memory.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Ini {
   public class IniFile {
      public string path;

      [DllImport("kernel32")]
      static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

      [DllImport("kernel32")]
      static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

      public IniFile(string INIPath) {
         path = INIPath;
      }
      public void IniWriteValue(string Section, string Key, string Value) { WritePrivateProfileString(Section, Key, Value, path); }

      public string IniReadValue(string Section, string Key) {
         StringBuilder temp = new StringBuilder(255);
         // A missing key reads back as the empty default.
         GetPrivateProfileString(Section, Key, "", temp, 255, path);
         return temp.ToString();
      }
   }
}
