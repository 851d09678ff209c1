/*
 * Derives the version text from the full name of the running assembly.
 */
using System;
using System.Reflection;

namespace SecurePict.classes
{
    public class AppData
    {
        public static string AppVersion
        {
            get
            {
                // find our version number
                string VersionInformation = Assembly.GetExecutingAssembly().FullName.Split('=')[1];

                // "Name, Version=X, Culture=..." gives "X, Culture" after splitting on "=", then
                // "X" after splitting on ",".
                string version = VersionInformation.Split(',')[0];

                if (!string.IsNullOrEmpty(version))
                {
                    return version;
                }

                return "unknown";
            }
        }
    }
}
