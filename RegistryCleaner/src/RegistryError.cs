using System.Collections.Generic;
using Common;
using Microsoft.Win32;

namespace RegistryCleaner
{
    /// <summary>
    /// A broken registry key, or one broken value of a key, that a scanner found.
    /// </summary>
    public class RegistryError
    {
        #region Constructors (1)

        /// <param name="baseKey">Full name of the root, for example HKEY_CURRENT_USER.</param>
        /// <param name="subKey">Path of the key under the root.</param>
        /// <param name="valueName">Name of the broken value; empty when the whole key is broken.</param>
        public RegistryError(string baseKey, string subKey, string valueName)
        {
            BaseKey = baseKey;
            SubKey = subKey;
            ValueName = valueName ?? "";
            UIWrapper = new RegInfo { Delete = true };
        }

        #endregion Constructors

        #region Properties (6)

        public string BaseKey { get; private set; }

        public string SubKey { get; private set; }

        public string ValueName { get; private set; }

        /// <summary>
        /// The key's path, with the value name at its end for a broken value.
        /// </summary>
        public string RegKeyPath
        {
            get
            {
                string path = BaseKey + @"\" + SubKey;
                return ValueName.Length == 0 ? path : path + @"\" + ValueName;
            }
        }

        /// <summary>
        /// The error in the caller's list; it is marked for deletion.
        /// </summary>
        public RegInfo UIWrapper { get; private set; }

        /// <summary>
        /// Reads the key's values, or only the broken one, from the registry for a backup.
        /// </summary>
        public XmlRegistryError XmlItem
        {
            get
            {
                List<XmlRegistryValue> values = new List<XmlRegistryValue>();
                RegistryKey key = HelpfulClass.OpenRegKey(BaseKey, SubKey);
                if (key != null)
                {
                    string[] names = ValueName.Length == 0 ? key.GetValueNames() : new[] { ValueName };
                    foreach (string name in names)
                    {
                        object value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        if (value != null)
                            values.Add(new XmlRegistryValue { Name = name, Value = value, Type = key.GetValueKind(name) });
                    }
                    key.Close();
                }
                return new XmlRegistryError { BaseKey = BaseKey, SubKey = SubKey, Values = values.ToArray() };
            }
        }

        #endregion Properties
    }
}
