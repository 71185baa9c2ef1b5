/*
 * The program's resources: GTAV_Zombie is the default ini text, embedded from GTAV_Zombie.ini.
 */
using System.IO;

namespace GTAV_Zombie.Properties
{
    internal class Resources
    {
        internal static string GTAV_Zombie
        {
            get
            {
                using (var reader = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream("GTAV_Zombie.ini")))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
