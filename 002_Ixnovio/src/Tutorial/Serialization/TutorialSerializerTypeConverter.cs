using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Ixnovio.Tutorial.Serialization
{
    /// <summary>
    /// Reads and writes tutorial objects declared by an interface (flows, stages, triggers), and
    /// arrays or lists of them, choosing the class by its TutorialSerializerType id.
    /// JSON shape: the object's own members plus "$type" holding the id, written first:
    /// {"$type": "e59ae522-cca0-44f6-a299-914b9ebd94c2", "TutorialStage": 1, ...}.
    /// Put on a member with [JsonConverter]; added to a serializer's converters it also takes the
    /// root value and every class carrying the attribute, whose "$type" is then optional on read.
    /// </summary>
    public class TutorialSerializerTypeConverter : JsonConverter
    {
        public const string TypeIdProperty = "$type";

        private static Dictionary<Guid, Type> _typesById;

        /// <summary>
        /// The class being read through the serializer's own contract; it must not come back here.
        /// </summary>
        [ThreadStatic]
        private static Type _readingType;

        public override bool CanConvert(Type objectType)
        {
            if (objectType == _readingType)
            {
                return false;
            }
            var elementType = ElementType(objectType);
            return IsPolymorphic(objectType) || (elementType != null && IsPolymorphic(elementType));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var token = JToken.Load(reader);
            if (IsPolymorphic(objectType))
            {
                return ReadItem(token, objectType, serializer);
            }

            var elementType = ElementType(objectType);
            var array = token as JArray;
            if (elementType == null || array == null)
            {
                throw new JsonSerializationException($"Expected a JSON array for {objectType}, got {token.Type}.");
            }

            var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var itemToken in array)
            {
                items.Add(ReadItem(itemToken, elementType, serializer));
            }

            if (objectType.IsArray)
            {
                var result = Array.CreateInstance(elementType, items.Count);
                items.CopyTo(result, 0);
                return result;
            }
            return items;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var items = value as IEnumerable;
            if (items != null && IdOf(value.GetType()) == null && ElementType(value.GetType()) != null)
            {
                writer.WriteStartArray();
                foreach (var item in items)
                {
                    WriteItem(writer, item, serializer);
                }
                writer.WriteEndArray();
            }
            else
            {
                WriteItem(writer, value, serializer);
            }
        }

        private static object ReadItem(JToken token, Type declaredType, JsonSerializer serializer)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }

            var jObject = token as JObject;
            if (jObject == null)
            {
                throw new JsonSerializationException($"Expected a JSON object for {declaredType}, got {token.Type}.");
            }

            var type = declaredType;
            var idToken = jObject[TypeIdProperty];
            if (idToken != null)
            {
                Guid id;
                if (!Guid.TryParse((string)idToken, out id) || !TypesById.TryGetValue(id, out type))
                {
                    throw new JsonSerializationException($"Unknown tutorial type id '{idToken}' at {token.Path}.");
                }
                if (!declaredType.IsAssignableFrom(type))
                {
                    throw new JsonSerializationException($"Tutorial type {type} at {token.Path} is not a {declaredType}.");
                }
                jObject.Remove(TypeIdProperty);
            }
            else if (declaredType.IsInterface || declaredType.IsAbstract)
            {
                throw new JsonSerializationException($"Missing \"{TypeIdProperty}\" for a {declaredType} at {token.Path}.");
            }

            var previousType = _readingType;
            _readingType = type;
            try
            {
                return jObject.ToObject(type, serializer);
            }
            finally
            {
                _readingType = previousType;
            }
        }

        /// <summary>
        /// Writes the members as the serializer's contract has them, with the id in front.
        /// </summary>
        private static void WriteItem(JsonWriter writer, object item, JsonSerializer serializer)
        {
            var attribute = item == null ? null : IdOf(item.GetType());
            if (attribute == null)
            {
                serializer.Serialize(writer, item);
                return;
            }

            var contract = serializer.ContractResolver.ResolveContract(item.GetType()) as JsonObjectContract;
            if (contract == null)
            {
                throw new JsonSerializationException($"Tutorial type {item.GetType()} is not written as a JSON object.");
            }

            writer.WriteStartObject();
            writer.WritePropertyName(TypeIdProperty);
            writer.WriteValue(attribute.Guid.ToString());
            foreach (var property in contract.Properties)
            {
                if (property.Ignored || !property.Readable || (property.ShouldSerialize != null && !property.ShouldSerialize(item)))
                {
                    continue;
                }

                var propertyValue = property.ValueProvider.GetValue(item);
                if (propertyValue == null && (property.NullValueHandling ?? serializer.NullValueHandling) == NullValueHandling.Ignore)
                {
                    continue;
                }

                writer.WritePropertyName(property.PropertyName);
                if (propertyValue != null && property.Converter != null && property.Converter.CanWrite)
                {
                    property.Converter.WriteJson(writer, propertyValue, serializer);
                }
                else
                {
                    serializer.Serialize(writer, propertyValue);
                }
            }
            writer.WriteEndObject();
        }

        private static TutorialSerializerTypeAttribute IdOf(Type type)
        {
            return type.GetCustomAttribute<TutorialSerializerTypeAttribute>(false);
        }

        /// <summary>
        /// A class with an id, or an interface or abstract class that some class with an id
        /// implements.
        /// </summary>
        private static bool IsPolymorphic(Type type)
        {
            if (IdOf(type) != null)
            {
                return true;
            }
            return (type.IsInterface || type.IsAbstract) && TypesById.Values.Any(type.IsAssignableFrom);
        }

        private static Type ElementType(Type type)
        {
            if (type == typeof(string))
            {
                return null;
            }
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable == null ? null : enumerable.GetGenericArguments()[0];
        }

        /// <summary>
        /// Every class with an id, from this assembly and the loaded ones that reference it. Ids
        /// must be unique.
        /// </summary>
        private static Dictionary<Guid, Type> TypesById
        {
            get
            {
                if (_typesById == null)
                {
                    var ownAssembly = typeof(TutorialSerializerTypeAttribute).Assembly;
                    var ownName = ownAssembly.GetName().FullName;
                    var typesById = new Dictionary<Guid, Type>();
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly != ownAssembly && assembly.GetReferencedAssemblies().All(name => name.FullName != ownName))
                        {
                            continue;
                        }

                        foreach (var type in LoadableTypes(assembly))
                        {
                            var attribute = IdOf(type);
                            if (attribute == null)
                            {
                                continue;
                            }

                            Type otherType;
                            if (typesById.TryGetValue(attribute.Guid, out otherType) && otherType != type)
                            {
                                throw new InvalidOperationException($"{type} and {otherType} share the tutorial type id {attribute.Guid}.");
                            }
                            typesById[attribute.Guid] = type;
                        }
                    }
                    _typesById = typesById;
                }
                return _typesById;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
        }
    }
}
