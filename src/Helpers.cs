/*
 * Turns objects into XML strings and back with XmlSerializer, and writes logged exceptions to
 * standard error.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Fenlalio.CommonLibrary.Helpers
{
    public static class XmlHelper
    {
        public static T DeserializeEntityFromXML<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static string SerializeEntityToXML(object entity, string defaultNamespace, XmlWriterSettings settings)
        {
            // The serializer uses the object's runtime type, so a subclass passed as its base
            // class is written with its own members.
            XmlSerializer serializer = new XmlSerializer(entity.GetType(), defaultNamespace);
            using (StringWriter writer = new StringWriter())
            {
                // Disposing the XmlWriter before reading the StringWriter flushes its buffered
                // output. With null settings the text starts with an XML declaration naming
                // utf-16, which is the StringWriter's encoding.
                using (XmlWriter xmlWriter = XmlWriter.Create(writer, settings))
                {
                    serializer.Serialize(xmlWriter, entity);
                }
                return writer.ToString();
            }
        }
    }

    public class LogHelper
    {
        public static LogHelper Instance { get; } = new LogHelper();

        public void Error(Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
    }
}
