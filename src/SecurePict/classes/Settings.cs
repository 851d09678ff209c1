using System;
using System.Linq;
using System.IO.IsolatedStorage;

namespace SecurePict
{
	/// <summary>
	/// Typed wrappers over IsolatedStorageSettings.ApplicationSettings.
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// Reads a isolated setting and type from the application's settings
		/// </summary>
		/// <typeparam name="TT">The type of the return variable, generally string or a simpletype</typeparam>
		/// <param name="name">The name of the setting to retrieve from the isolated settings container</param>
		/// <returns>Returns the setting from isolated storage with a type, or the type's default value if not found</returns>
		public static TT Read<TT>(string name)
		{
			return Read<TT>(name, default(TT));
		}


		/// <summary>
		/// Reads a isolated setting and type from the application's settings
		/// </summary>
		/// <typeparam name="TT">The type of the return variable, generally string or a simpletype</typeparam>
		/// <param name="name">The name of the setting to retrieve from the isolated settings container</param>
		/// <param name="defaultValue">The value to return if nothing was found in the container</param>
		/// <returns>Returns the setting from isolated storage with a type, or the passed defaultValue if not found</returns>
		public static TT Read<TT>(string name, TT defaultValue)
		{
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            // If there was an error setting the value in isolated storage, or if the setting wasn't found, return default
			try
			{
                TT value;
                    
                    // A missing key returns defaultValue, and so does any exception here (the
                    // catch below), such as a stored value of another type.
                    if (settings == null || !settings.TryGetValue<TT>(name, out value))
                {
                    return defaultValue;
                }

                return value;
            }
			catch
			{
				return defaultValue;
			}
		}


		/// <summary>
		/// Writes  a value to the isolated storage container
		/// </summary>
		/// <typeparam name="TT">The type of the return variable, generally string or a simpletype</typeparam>
		/// <param name="name">The label to set the storage container to</param>
		/// <param name="value">The value to put in the isolated storage container</param>
		public static void Write<TT>(string name, TT value)
		{
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
 
        if (settings == null)
         return;

            // If the value already exists in settings, then set it.
			if(settings.Contains(name))
			{
				settings[name] = value;
			}

				// Otherwise, add it to the store.
			else
			{
				settings.Add(name, value);
			}

			// Every Write persists the whole settings store immediately.
			settings.Save();
		}
	}
}
