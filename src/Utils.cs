/*
 * Collects unrelated static helpers: angle and vector math for directions and circle points,
 * random picks from sequences and enums, Roman numeral text, file and embedded-resource utilities,
 * and a cursor-movement reader. The only state shared between calls is the last cursor position
 * kept by WindowsMouseHook.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using GTA;
using GTA.Math;
using GTA.Native;

using ScriptBase.Enums;
using ScriptBase.GameManagement;
using ScriptBase.Structs;

public static class Utils {
    public static double ToRadians (this float val) => (Math.PI / 180) * val;

    public static void SetDamageProofs (this Entity entity, bool bulletProof, bool fireProof, bool explosionProof, bool collisionProof, bool meleeProof, bool drownProof) {
        // The two flags between meleeProof and drownProof are always passed as false, so callers
        // cannot set them through this helper.
        var damageProofs = new DamageProofs (entity, bulletProof, fireProof, explosionProof, collisionProof, meleeProof, false, false, drownProof);
        damageProofs.SetAll ();
    }

    /// <summary>
    /// The path is built by plain concatenation, so directory must end with a path separator.
    /// FileMode.CreateNew throws if the file already exists, which makes the method return false
    /// rather than touch an existing file. It returns true only when a one-byte file could be
    /// written and then deleted.
    /// </summary>
    public static bool CheckDirectoryAccess (string directory, string filename) {
        string location = directory + filename;
        if (Directory.Exists (directory)) {
            try {
                using (var fileStream = new FileStream (location, FileMode.CreateNew, FileAccess.Write)) {
                    fileStream.WriteByte ((byte) 0xff);
                }
                if (File.Exists (location)) {
                    File.Delete (location);
                    return true;
                }
            } catch (Exception) { }
        }
        return false;
    }

    /// <summary>
    /// Z is treated as heading and X as pitch. For example, Z=90 and X=0 give z=pi/2 and cosX=1, so
    /// the result is (-1, 0, 0). Pitch scales the horizontal part by |cos X| and sets the vertical
    /// part to sin X.
    /// </summary>
    public static Vector3 RotationToDirection (Vector3 Rotation) {
        double z = ToRadians (Rotation.Z);
        double x = ToRadians (Rotation.X);
        double cosX = Math.Abs (Math.Cos (x));
        Vector3 direction = new Vector3 {
        X = (float) (-Math.Sin (z) * cosX),
        Y = (float) (Math.Cos (z) * cosX),
        Z = (float) Math.Sin (x)
        };
        return direction;
    }

    public static Vector3 RightVector (this Vector3 position, Vector3 up) {
        position.Normalize ();
        up.Normalize ();
        return Vector3.Cross (position, up);
    }

    /// <summary>
    /// Returns the exact negation of RightVector for the same inputs.
    /// </summary>
    public static Vector3 LeftVector (this Vector3 position, Vector3 up) {
        position.Normalize ();
        up.Normalize ();
        return -Vector3.Cross (position, up);
    }

    /// <summary>
    /// Returns default(T) for an empty sequence. Otherwise it draws an index from 0 up to Count-1;
    /// with 3 items, for example, the key is 0, 1 or 2. A new Random is seeded from a fresh Guid on
    /// every call, and the sequence is enumerated up to three times.
    /// </summary>
    public static T GetRandomItem<T> (this IEnumerable<T> items) {
        if (items.Count () < 1) {
            return default (T);
        }

        int key;
        Random random = new Random (Guid.NewGuid ().GetHashCode ());
        key = random.Next (0, items.Count ());

        return items.ToArray () [key];
    }

    /// <summary>
    /// The enum value passed in is ignored; the pick comes from all values of T, which must be an
    /// enum type or Enum.GetValues throws.
    /// </summary>
    public static T GetRandomItem<T> (this Enum items) {
        var eValues = Enum.GetValues (typeof (T));
        var values = eValues.Cast<T> ();

        return values.GetRandomItem<T> ();
    }

    /// <summary>
    /// Zero gives an empty string, and values below 0 or above 3999 throw. It peels off the largest
    /// matching symbol and recurses on the rest. For example, 1994 becomes M, then CM for 994, then
    /// XC for 94, then IV for 4, which gives MCMXCIV.
    /// </summary>
    public static string ToRomanNumeral (int number) {
        if (number < 0 | number > 3999) throw new ArgumentOutOfRangeException ("insert value betwheen 1 and 3999");
        if (number < 1) return string.Empty;
        if (number >= 1000) return "M" + ToRomanNumeral (number - 1000);
        if (number >= 900) return "CM" + ToRomanNumeral (number - 900);
        if (number >= 500) return "D" + ToRomanNumeral (number - 500);
        if (number >= 400) return "CD" + ToRomanNumeral (number - 400);
        if (number >= 100) return "C" + ToRomanNumeral (number - 100);
        if (number >= 90) return "XC" + ToRomanNumeral (number - 90);
        if (number >= 50) return "L" + ToRomanNumeral (number - 50);
        if (number >= 40) return "XL" + ToRomanNumeral (number - 40);
        if (number >= 10) return "X" + ToRomanNumeral (number - 10);
        if (number >= 9) return "IX" + ToRomanNumeral (number - 9);
        if (number >= 5) return "V" + ToRomanNumeral (number - 5);
        if (number >= 4) return "IV" + ToRomanNumeral (number - 4);
        if (number >= 1) return "I" + ToRomanNumeral (number - 1);
        throw new ArgumentOutOfRangeException ("something bad happened");
    }

    /// <summary>
    /// The argument is the resource text itself, not a resource name; it is split on
    /// Environment.NewLine.
    /// </summary>
    public static IList<string> RetrieveInternalResource (string resource) {
        string[] lines = resource.GetLines ();
        return new List<string> (lines);
    }

    /// <summary>
    /// Copies the embedded resource with that manifest name into the temp folder under the same
    /// name, replacing any existing file, and returns the full path.
    /// </summary>
    public static string WriteResourceTempFile (string resourceName) {
        var assembly = System.Reflection.Assembly.GetExecutingAssembly ();
        string tempFile = string.Format ("{0}{1}", Path.GetTempPath (), resourceName);

        using (Stream stream = assembly.GetManifestResourceStream (resourceName)) {
            byte[] b = new byte[stream.Length];
            stream.Read (b, 0, (int) stream.Length);

            using (var fs = File.Create (tempFile)) {
                fs.Write (b, 0, (int) stream.Length);
                fs.Close ();
            }
        }

        return tempFile;
    }

    /// <summary>
    /// StringSplitOptions.None keeps empty entries, so text ending in a newline yields a trailing
    /// empty string.
    /// </summary>
    public static string[] GetLines (this string s) => s.Split (new string[] { Environment.NewLine }, StringSplitOptions.None);

    /// <summary>
    /// currentPoint/totalPoints is the fraction of a full turn. With center (0,0,5), radius 2,
    /// total 4 and current 1, the angle is pi/2 and the result is about (0,2,5). Z is always
    /// center.Z.
    /// </summary>
    public static Vector3 DrawCircle (Vector3 center, float radius, float totalPoints, float currentPoint) {
        var circleCenterCoords = currentPoint / totalPoints;
        var circleCoordX = center.X + (float) Math.Cos (circleCenterCoords * 2f * Math.PI) * radius;
        var circleCoordY = center.Y + (float) Math.Sin (circleCenterCoords * 2f * Math.PI) * radius;
        var circleCoords = new Vector3 (circleCoordX, circleCoordY, center.Z);
        return circleCoords;
    }

    /// <summary>
    /// Any existing file is deleted first, so the output holds only the given lines, each followed
    /// by a newline.
    /// </summary>
    public static void WriteListToFile (IList<string> list, string filepath) {
        if (File.Exists (filepath))
            File.Delete (filepath);

        using (var file = new StreamWriter (filepath)) {
            foreach (var line in list) {
                file.WriteLine (line);
            }
        }
    }

    public static class WindowsMouseHook {
        /// <summary>
        /// Starts at (0,0), so the first reading is measured from the screen origin.
        /// </summary>
        private static Point lastP;

        [DllImport ("user32.dll")]
        public static extern bool GetCursorPos (ref Point lpPoint);

        [DllImport ("user32.dll")]
        static extern bool SetCursorPos (int X, int Y);

        /// <summary>
        /// Movement counts only when it exceeds 10 pixels, and vertical movement is checked before
        /// horizontal. For example, a move from (100,100) to (105,120) gives Down. A diagonal move
        /// therefore reports Up or Down.
        /// </summary>
        public static void GetMouseState (out MouseState state) {
            Point p = new Point ();
            GetCursorPos (ref p);
            if (p.Y > lastP.Y + 10)
                state = MouseState.Down;
            else if (p.Y < lastP.Y - 10)
                state = MouseState.Up;
            else if (p.X > lastP.X + 10)
                state = MouseState.Right;
            else if (p.X < lastP.X - 10)
                state = MouseState.Left;
            else
                state = MouseState.Neutral;

            // The position is stored on every call, so each reading compares against the previous
            // call, not the previous reported move.
            lastP = new Point (p.X, p.Y);
        }
    }
}
