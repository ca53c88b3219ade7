using System;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// Reads and writes objects of one type as XML; the framework's XmlSerializer does the work.
    /// </summary>
    public class CleanMyPCXmlSerializer : XmlSerializer
    {
        #region Constructors (1)

        public CleanMyPCXmlSerializer(Type type)
            : base(type)
        {
        }

        #endregion Constructors
    }
}
