/*
 * Saves and loads layout objects as binary-formatted files, and copies matching public properties
 * between any two objects by reflection. Saving writes the whole object graph unchecked. Loading
 * passes every type name in the stream through a nested binder, so a file holding any other type
 * fails with a SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
namespace Briradex.DynamicRetail.Designer
{
    public static class Serializer
    {
        public static void SerializeObject(string fileName, object valueToSerialize)
        {
            // FileMode.Create truncates an existing file, so an earlier layout is replaced rather
            // than appended to.
            using (Stream stream = File.Open(fileName, FileMode.Create))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(stream, valueToSerialize);
            }
        }
        public static object DeserializeObject(string fileName)
        {
            object loadedObject;
            using (Stream stream = File.Open(fileName, FileMode.Open))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder has to be set before Deserialize is called, because Deserialize
                // consults it for each type name it reads.
                binaryFormatter.Binder = new LayoutBinder();
                loadedObject = binaryFormatter.Deserialize(stream);
            }
            return loadedObject;
        }
        public static void CopyPropertyValues(object source, object destination)
        {
            PropertyInfo[] destinationProperties = destination.GetType().GetProperties();
            PropertyInfo[] sourceProperties = source.GetType().GetProperties();
            foreach (PropertyInfo s in sourceProperties)
            {
                foreach (PropertyInfo d in destinationProperties)
                {
                    // Names must match exactly, and the destination type must accept the source
                    // type: an object destination takes a string source, but not the reverse.
                    // Indexers are skipped because they need arguments.
                    if (d.Name == s.Name && d.PropertyType.IsAssignableFrom(s.PropertyType) && d.CanWrite && s.GetIndexParameters().Length == 0)
                    {
                        d.SetValue(destination, s.GetValue(source, new object[0]), new object[0]);
                        // Stops at the first destination property that takes the value, so each
                        // source property is copied at most once.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Binds only the types a layout is made of: this library's own, the collections, primitives
        /// and strings they hold, WindowsBase's Rect, and the System.Drawing Point and Size of a
        /// button's Location and Size.
        /// </summary>
        private sealed class LayoutBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Assembly own = typeof(Serializer).Assembly;
                // A name matching this library resolves to the assembly already loaded. A type
                // that cannot be found comes back null, and IsLayoutType rejects it.
                Type type = Type.GetType(typeName + ", " + assemblyName,
                    name => name.Name == own.GetName().Name ? own : Assembly.Load(name), null);
                if (!IsLayoutType(type))
                    throw new SerializationException("A layout file cannot hold " + typeName + ".");
                return type;
            }
            private static bool IsLayoutType(Type type)
            {
                if (type == null)
                    return false;
                if (type.IsArray)
                    return IsLayoutType(type.GetElementType());
                // List<int[]> passes because int[] leads to the primitive int. A Dictionary is
                // refused.
                if (type.IsGenericType)
                    return (type.GetGenericTypeDefinition() == typeof(Collection<>) || type.GetGenericTypeDefinition() == typeof(List<>))
                        && IsLayoutType(type.GetGenericArguments()[0]);
                return type.IsPrimitive || type == typeof(string) || type == typeof(decimal)
                    || type.Assembly == typeof(Serializer).Assembly
                    || type == typeof(Rect) || type == typeof(System.Drawing.Point) || type == typeof(System.Drawing.Size);
            }
        }
    }
}
