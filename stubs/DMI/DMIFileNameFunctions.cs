// Replacement for the DMI utility library (not part of the sources): file name helpers.
using System;
using System.IO;

namespace DMI
{
    public static class DMIFileNameFunctions
    {
        /// <summary>The file placed in the folder of the running program.</summary>
        public static string AddToApplicationPath(string file)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
        }

        /// <summary>Joins a folder and a file name.</summary>
        public static string Concat(string dir, string file)
        {
            return Path.Combine(dir, file);
        }

        /// <summary>
        /// The path with its file name replaced; the folder and a Firebird "host[/port]:" prefix stay.
        /// Both '\' and '/' separate folders.
        /// </summary>
        public static string ReplaceFileName(string path, string newName)
        {
            int start = path.LastIndexOf(':') + 1;
            int cut = Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/'));
            return (cut >= start ? path.Substring(0, cut + 1) : path.Substring(0, start)) + newName;
        }

        /// <summary>The file name of a path, after its last '\\' or '/'.</summary>
        public static string ExtractFileName(string path)
        {
            return path.Substring(Math.Max(path.LastIndexOf('\\'), path.LastIndexOf('/')) + 1);
        }

        /// <summary>The name of the running program.</summary>
        public static string GetApplicationName()
        {
            return AppDomain.CurrentDomain.FriendlyName;
        }
    }
}
