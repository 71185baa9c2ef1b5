/*
 * Appends a timestamped line to GTAV_Zombie.log in the working directory, and swallows any error
 * so that logging never throws.
 */
using System;
using System.IO;
using System.Windows.Forms;

using GTA;
using GTA.Math;
using GTA.Native;

public static class Logger {
    public static void Log (object message) {
        try {
            System.IO.File.AppendAllText ("GTAV_Zombie.log", DateTime.Now + " : " + message + Environment.NewLine);
        } catch { }
    }
}
