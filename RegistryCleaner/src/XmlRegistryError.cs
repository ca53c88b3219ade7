using System.Xml.Serialization;
using Microsoft.Win32;

namespace RegistryCleaner
{
    /// <summary>
    /// A registry key and the values of it that a backup keeps.
    /// </summary>
    public class XmlRegistryError
    {
        #region Properties (3)

        public string BaseKey { get; set; }

        public string SubKey { get; set; }

        public XmlRegistryValue[] Values { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// One registry value with its kind; a multi-string value is kept as a string array.
    /// </summary>
    [XmlInclude(typeof(string[]))]
    public class XmlRegistryValue
    {
        #region Properties (3)

        public string Name { get; set; }

        public object Value { get; set; }

        public RegistryValueKind Type { get; set; }

        #endregion Properties
    }
}
