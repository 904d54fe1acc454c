/*
 * Turns objects into protobuf bytes and back through an in-memory stream. A new Serializer is
 * built on each call. Deserialize first casts the result to T and then tries Convert.ChangeType.
 * It returns default(T) when that conversion throws InvalidCastException.
 */
using Ixnovio.Communication.Protobuf;
using System;
using System.IO;

namespace Ixnovio.Common
{
    public static class ProtobufSerializer
    {
        public static byte[] Serialize<T>(T instance)
        {
            var runtimeTypeModel = new Serializer();

            using (MemoryStream stream = new MemoryStream())
            {
                runtimeTypeModel.Serialize(stream, instance);
                // ToArray copies the written bytes out before the stream is disposed.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Generates an Object from Protobuf data. Returns a default typed object if it fails.
        /// </summary>
        /// <param name="protbufData"></param>
        /// <returns></returns>
        public static T Deserialize<T>(byte[] protbufData)
        {
            // A null starting value asks the serializer to build a new object rather than fill an
            // existing one.
            object result = null;

            var runtimeTypeModel = new Serializer();

            using (MemoryStream stream = new MemoryStream(protbufData))
            {
                result = (T)runtimeTypeModel.Deserialize(stream, result, typeof(T));
                if (result is T)
                    return (T)result;
                try
                {
                    return (T)Convert.ChangeType(result, typeof(T));
                }
                catch (InvalidCastException)
                {
                    // For reference types this is null; for value types it is the zero value.
                    return default(T);
                }
            }
        }
    }
}
