// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Unity's rules: public and [SerializeField] fields (not [NonSerialized], static or readonly) of
    // primitives, strings, enums (as numbers), [Serializable] classes and structs, Unity's own structs,
    // one-dimensional arrays and List<T> of these. Objects, dictionaries and properties are skipped.
    // Missing keys keep the field's value; a null nested class becomes a new instance, a null
    // array or list an empty one. Nesting stops at MaxDepth, as in Unity.
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            MemoryStream stream = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                WriteObject(writer, obj, obj.GetType(), 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            if (typeof(T).IsAbstract || typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            object obj = Create(typeof(T));
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                ReadFields(doc.RootElement, objectToOverwrite, 0);
            }
        }

        // The serialized fields of a type, base class first; the engine's own Object classes add none.
        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                List<FieldInfo> level = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Engine.IsSerialized(f) && CanSerialize(f.FieldType, false))
                    {
                        level.Add(f);
                    }
                }
                fields.InsertRange(0, level);
            }
            return fields;
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        static bool IsList(Type t)
        {
            return t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        static bool CanSerialize(Type t, bool isElement)
        {
            if (IsPlain(t))
            {
                return true;
            }
            if (IsList(t))
            {
                return !isElement && (!t.IsArray || t.GetArrayRank() == 1) && CanSerialize(ElementType(t), true);
            }
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface
                || t.IsGenericTypeDefinition || t.IsPointer || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object Create(Type t)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return ScriptableObject.CreateInstance(t);
            }
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (!IsPlain(f.FieldType) && depth >= MaxDepth)
                {
                    continue;
                }
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type t, int depth)
        {
            if (t == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (t == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (t == typeof(float))
            {
                // A whole-number float comes out as 1 here, where Unity's ToJson writes 1.0.
                // ReadNumber parses both forms the same.
                writer.WriteNumberValue((float)value);
            }
            else if (t == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (t.IsPrimitive || t.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (IsList(t))
            {
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        WriteValue(writer, item, ElementType(t), depth + 1);
                    }
                }
                writer.WriteEndArray();
            }
            else
            {
                WriteObject(writer, value ?? Create(t), t, depth + 1);
            }
        }

        static void ReadFields(JsonElement json, object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                bool plain = IsPlain(f.FieldType);
                if (!plain && depth >= MaxDepth)
                {
                    continue;
                }
                object current = f.GetValue(target);
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out JsonElement value))
                {
                    f.SetValue(target, ReadValue(value, f.FieldType, current, depth));
                }
                else if (!plain && current == null)
                {
                    f.SetValue(target, ReadValue(default(JsonElement), f.FieldType, null, depth));
                }
            }
        }

        // A value of the wrong JSON kind leaves the current value.
        static object ReadValue(JsonElement json, Type t, object current, int depth)
        {
            JsonValueKind kind = json.ValueKind;
            if (t == typeof(string))
            {
                return kind == JsonValueKind.String ? json.GetString() : current;
            }
            if (t == typeof(bool))
            {
                return kind == JsonValueKind.True ? true : kind == JsonValueKind.False ? false : current;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                return kind == JsonValueKind.Number ? ReadNumber(json, t) : current;
            }
            if (IsList(t))
            {
                if (kind != JsonValueKind.Array && current != null)
                {
                    return current;
                }
                Type element = ElementType(t);
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                if (kind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        list.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null, depth + 1));
                    }
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object target = current ?? Create(t);
            ReadFields(json, target, depth + 1);
            return target;
        }

        static object ReadNumber(JsonElement json, Type t)
        {
            if (t == typeof(float))
            {
                return (float)json.GetDouble();
            }
            if (t == typeof(double))
            {
                return json.GetDouble();
            }
            long l = json.TryGetInt64(out long v) ? v : (long)json.GetDouble();
            return t.IsEnum ? Enum.ToObject(t, l) : Convert.ChangeType(l, t);
        }
    }
}
