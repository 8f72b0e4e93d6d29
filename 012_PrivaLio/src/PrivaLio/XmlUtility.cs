using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace PrivaLio
{
    /// <summary>
    /// XML serialization of settings and state objects, and the text files that hold them.
    /// </summary>
    public static class XmlUtility
    {
        public static string Obj2XmlStr<T>(T obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj == null ? typeof(T) : obj.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T XmlStr2Obj<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        public static string ReadFromFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        public static void WriteToFile(string content, string path)
        {
            File.WriteAllText(path, content, Encoding.UTF8);
        }
    }
}
