// A stand-in of the native file dialog plug-in: it asks for a path on standard output and reads one
// line of standard input; an empty line is a cancelled dialog.
using System;
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            var path = Ask("Open file (." + extension + "):");
            return path.Length > 0 ? new[] { path } : new string[0];
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return Ask("Save file (" + defaultName + "." + extension + "):");
        }

        /// <summary>
        /// A dialog gives a full path, as the native one does.
        /// </summary>
        private static string Ask(string prompt)
        {
            Console.WriteLine(prompt);
            var path = Console.ReadLine()?.Trim() ?? "";
            return path.Length > 0 ? Path.GetFullPath(path) : path;
        }
    }
}
