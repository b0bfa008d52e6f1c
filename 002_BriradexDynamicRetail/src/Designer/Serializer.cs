using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
namespace Briradex.DynamicRetail.Designer
{
    public static class Serializer
    {
        public static void SerializeObject(string fileName, object valueToSerialize)
        {
            Stream stream = File.Open(fileName, FileMode.Create);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(stream, valueToSerialize);
            stream.Close();
        }
        public static object DeserializeObject(string fileName)
        {
            object loadedObject;
            Stream stream = File.Open(fileName, FileMode.Open);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            loadedObject = binaryFormatter.Deserialize(stream);
            stream.Close();
            return loadedObject;
        }
        public static void CopyPropertyValues(object source, object destination)
        {
            PropertyInfo[] sourceProps = null;
            PropertyInfo[] destProp = null;
            PropertyInfo s, d;
            destProp = destination.GetType().GetProperties();
            sourceProps = source.GetType().GetProperties();
            foreach (PropertyInfo prop in sourceProps)
            {
                s = prop;
                foreach (PropertyInfo prop2 in destProp)
                {
                    d = prop2;
                    if (d.Name == s.Name && d.PropertyType.IsAssignableFrom(s.PropertyType))
                    {
                        d.SetValue(destination, s.GetValue(source, new object[0]), new object[0]);
                        break;
                    }
                }
            }
        }
    }
}
