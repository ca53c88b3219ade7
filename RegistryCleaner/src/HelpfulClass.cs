using System;
using Microsoft.Win32;
using RegistryCleaner;

namespace Common
{
    /// <summary>
    /// Holds the registry cleaner the program works with and opens registry keys by their names.
    /// </summary>
    public class HelpfulClass
    {
        #region Fields (1)

        static RegScannerMasterClass _registryCleaner;

        #endregion Fields

        #region Properties (1)

        /// <summary>
        /// The one registry cleaner of the program, created on first read.
        /// </summary>
        public static RegScannerMasterClass RegistryCleaner
        {
            get
            {
                if (_registryCleaner == null)
                    _registryCleaner = new RegScannerMasterClass();
                return _registryCleaner;
            }
        }

        #endregion Properties

        #region Methods (1)

        /// <summary>
        /// Opens the subkey of the root named by its full name (case ignored) for writing.
        /// </summary>
        /// <returns>The key, or null when the root is unknown or the subkey is missing.</returns>
        public static RegistryKey OpenRegKey(string baseKey, string subKey)
        {
            RegistryKey root;
            switch (baseKey.ToUpperInvariant())
            {
                case "HKEY_CLASSES_ROOT":
                    root = Registry.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                    root = Registry.CurrentUser;
                    break;
                case "HKEY_LOCAL_MACHINE":
                    root = Registry.LocalMachine;
                    break;
                case "HKEY_USERS":
                    root = Registry.Users;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    root = Registry.CurrentConfig;
                    break;
                default:
                    return null;
            }
            return root.OpenSubKey(subKey, true);
        }

        #endregion Methods
    }
}
