/*
 * Converts objects to XML bytes and back with XmlSerializer; this is how ShellExtConfig is stored
 * as a binary registry value. Byte arrays pass through unchanged in both directions. Null or empty
 * input gives null or false, and the deserializing wrappers turn failures into return values
 * instead of exceptions.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace PEShellExt.Manager
{
    public static class SerializerUtility
    {
        /// <summary>
        /// Null goes out as null; the object's runtime type, not T, selects the serializer.
        /// </summary>
        public static byte[] ToBytes<T>(T obj)
        {
            if (obj == null)
            {
                return null;
            }

            return Serialize(obj);
        }

        public static byte[] Serialize(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            Type type = obj.GetType();

            if (type == typeof(byte[]))
            {
                return obj as byte[];
            }

            // Serializes with the runtime type, so reading the bytes back needs that same type.
            XmlSerializer xmlSerializer = new XmlSerializer(type);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xmlSerializer.Serialize(memoryStream, obj);
                return memoryStream.ToArray();
            }
        }

        public static bool FromBytes<T>(byte[] buff, out T obj)
        {
            obj = default(T);

            try
            {
                object oValue;
                // The catch here also covers the XmlSerializer constructor, which Deserilize calls
                // outside its own try; any failure leaves obj at default(T).
                var res = Deserilize(buff, typeof(T), out oValue);
                if (res)
                {
                    obj = (T)oValue;
                }

                return res;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Returns false and leaves obj null for null or empty input and for any deserialization
        /// error. DTD processing is refused and no resolver is set, so external resources are not
        /// fetched.
        /// </summary>
        public static bool Deserilize(byte[] buff, Type type, out object obj)
        {
            obj = null;
            if (buff == null || buff.Length < 1)
            {
                return false;
            }

            if (type == typeof(byte[]))
            {
                obj = buff;
                return true;
            }

            XmlSerializer xmlSerializer = new XmlSerializer(type);
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(buff))
                using (XmlReader xmlReader = XmlReader.Create(memoryStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    obj = xmlSerializer.Deserialize(xmlReader);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
