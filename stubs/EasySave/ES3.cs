// Stand-in for Easy Save 3: ES3File keeps keyed values as JSON in a file under persistentDataPath, through the game's ES3Types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class ES3SerializableAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Class)]
public class ES3PropertiesAttribute : Attribute
{
    public ES3PropertiesAttribute(params string[] members)
    {
    }
}

public class ES3File
{
    private readonly string m_path;
    private readonly JObject m_cache;

    // A relative path is taken under persistentDataPath; an existing file is loaded into the cache.
    public ES3File(string filePath)
    {
        m_path = Path.Combine(UnityEngine.Application.persistentDataPath, filePath);
        m_cache = File.Exists(m_path) ? JObject.Parse(File.ReadAllText(m_path)) : new JObject();
    }

    // The value is serialized at once, so later changes to it are not saved until it is saved again.
    public void Save<T>(string key, T value)
    {
        // Here the value is stored bare unless its runtime type differs from T, whereas Easy Save
        // 3 stores each key as an object that holds a __type entry beside the value.
        m_cache[key] = ES3Serializer.ToToken(value, typeof(T), null);
    }

    // Deserialized on each call: every Load returns a fresh object.
    public T Load<T>(string key, T defaultValue)
    {
        JToken token;
        return m_cache.TryGetValue(key, out token) ? (T)ES3Serializer.FromToken(token, typeof(T), null) : defaultValue;
    }

    public void Sync()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(m_path));
        File.WriteAllText(m_path, m_cache.ToString(Formatting.Indented));
    }
}

public abstract class ES3Type
{
    internal readonly Type type;

    protected ES3Type(Type type)
    {
        this.type = type;
    }

    // A plain value (the int, bool and string types) is one JSON value.
    public virtual void Write(object obj, ES3Writer writer)
    {
        writer.token = new JValue(obj);
    }

    public virtual object Read<T>(ES3Reader reader)
    {
        return reader.token.ToObject(type);
    }
}

public abstract class ES3ObjectType : ES3Type
{
    protected ES3ObjectType(Type type) : base(type)
    {
    }

    protected abstract void WriteObject(object obj, ES3Writer writer);

    protected abstract void ReadObject<T>(ES3Reader reader, object obj);

    protected abstract object ReadObject<T>(ES3Reader reader);

    public override void Write(object obj, ES3Writer writer)
    {
        writer.token = new JObject();
        WriteObject(obj, writer);
    }

    public override object Read<T>(ES3Reader reader)
    {
        return ReadObject<T>(reader);
    }
}

public abstract class ES3ArrayType : ES3Type
{
    private readonly ES3Type m_elementType;

    protected ES3ArrayType(Type type, ES3Type elementType) : base(type)
    {
        m_elementType = elementType;
    }

    public override void Write(object obj, ES3Writer writer)
    {
        writer.token = ES3Serializer.ListToken((IList)obj, type.GetElementType(), m_elementType);
    }

    public override object Read<T>(ES3Reader reader)
    {
        return ES3Serializer.ListFromToken(reader.token, type, m_elementType);
    }
}

public class ES3Type_int : ES3Type
{
    public static ES3Type Instance = new ES3Type_int();

    private ES3Type_int() : base(typeof(int))
    {
    }
}

public class ES3Type_bool : ES3Type
{
    public static ES3Type Instance = new ES3Type_bool();

    private ES3Type_bool() : base(typeof(bool))
    {
    }
}

public class ES3Type_string : ES3Type
{
    public static ES3Type Instance = new ES3Type_string();

    private ES3Type_string() : base(typeof(string))
    {
    }
}

public class ES3Writer
{
    internal JToken token;

    public void WriteProperty<T>(string name, T value)
    {
        ((JObject)token)[name] = ES3Serializer.ToToken(value, typeof(T), null);
    }

    public void WriteProperty(string name, object value, ES3Type type)
    {
        ((JObject)token)[name] = ES3Serializer.ToToken(value, type.type, type);
    }
}

public class ES3Reader
{
    internal readonly JToken token;
    private JToken m_current;

    internal ES3Reader(JToken token)
    {
        this.token = token;
    }

    // The names of the object's properties in file order; Read and Skip act on the current one.
    public IEnumerable<string> Properties
    {
        get
        {
            foreach (JProperty property in ((JObject)token).Properties())
            {
                m_current = property.Value;
                yield return property.Name;
            }
        }
    }

    public T Read<T>()
    {
        return (T)ES3Serializer.FromToken(m_current, typeof(T), null);
    }

    public T Read<T>(ES3Type type)
    {
        return (T)ES3Serializer.FromToken(m_current, typeof(T), type);
    }

    public void Skip()
    {
        m_current = null;
    }
}

// Turns values into JSON and back. A value whose runtime type is not the declared one is wrapped as
// {"__type": name, "value": ...}, so object[] elements come back as the same type.
internal static class ES3Serializer
{
    private static Dictionary<Type, ES3Type> s_types;
    private static readonly Dictionary<string, Type> s_names = new Dictionary<string, Type>();

    internal static JToken ToToken(object value, Type declared, ES3Type es3)
    {
        if (value == null)
        {
            return JValue.CreateNull();
        }
        Type type = value.GetType();
        es3 = es3 ?? Find(type);
        JToken body;
        if (es3 != null)
        {
            var writer = new ES3Writer();
            es3.Write(value, writer);
            body = writer.token;
        }
        else if (type.IsEnum)
        {
            body = new JValue(Convert.ToInt64(value));
        }
        else if (type.IsPrimitive || type == typeof(string))
        {
            body = new JValue(value);
        }
        else if (value is IDictionary)
        {
            var obj = new JObject();
            Type valueType = type.GetGenericArguments()[1];
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                obj[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ToToken(entry.Value, valueType, null);
            }
            body = obj;
        }
        else if (value is IList)
        {
            body = ListToken((IList)value, ElementType(type), null);
        }
        else
        {
            var obj = new JObject();
            // Only public instance fields are written here; Easy Save 3 by default also saves
            // public properties and private fields marked with SerializeField.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                obj[field.Name] = ToToken(field.GetValue(value), field.FieldType, null);
            }
            body = obj;
        }
        return type == declared ? body : new JObject { { "__type", type.FullName }, { "value", body } };
    }

    internal static object FromToken(JToken token, Type type, ES3Type es3)
    {
        if (token is JObject && token["__type"] != null)
        {
            type = ResolveType((string)token["__type"]);
            token = token["value"];
            es3 = null;
        }
        if (token == null || token.Type == JTokenType.Null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        es3 = es3 ?? Find(type);
        if (es3 != null)
        {
            return es3.Read<object>(new ES3Reader(token));
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, token.ToObject<long>());
        }
        if (type.IsPrimitive || type == typeof(string))
        {
            return token.ToObject(type);
        }
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            var dict = (IDictionary)Activator.CreateInstance(type);
            Type[] args = type.GetGenericArguments();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                dict[Convert.ChangeType(property.Name, args[0], CultureInfo.InvariantCulture)] = FromToken(property.Value, args[1], null);
            }
            return dict;
        }
        if (typeof(IList).IsAssignableFrom(type))
        {
            return ListFromToken(token, type, null);
        }
        object obj = Activator.CreateInstance(type, true);
        // As on writing, only public instance fields are read back; a field missing from the JSON
        // keeps whatever the created object gave it.
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            JToken fieldToken = ((JObject)token)[field.Name];
            if (fieldToken != null)
            {
                field.SetValue(obj, FromToken(fieldToken, field.FieldType, null));
            }
        }
        return obj;
    }

    internal static JArray ListToken(IList list, Type elementType, ES3Type es3)
    {
        var array = new JArray();
        foreach (object item in list)
        {
            array.Add(ToToken(item, elementType, es3));
        }
        return array;
    }

    internal static IList ListFromToken(JToken token, Type type, ES3Type es3)
    {
        var array = (JArray)token;
        Type elementType = ElementType(type);
        IList list = type.IsArray ? Array.CreateInstance(elementType, array.Count) : (IList)Activator.CreateInstance(type);
        for (int i = 0; i < array.Count; i++)
        {
            object item = FromToken(array[i], elementType, es3);
            if (type.IsArray)
            {
                list[i] = item;
            }
            else
            {
                list.Add(item);
            }
        }
        return list;
    }

    private static Type ElementType(Type listType)
    {
        return listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments()[0];
    }

    private static Type ResolveType(string name)
    {
        Type type;
        if (!s_names.TryGetValue(name, out type))
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = type ?? assembly.GetType(name);
            }
            s_names[name] = type ?? throw new TypeLoadException("Easy Save cannot find type " + name);
        }
        return type;
    }

    // The game's ES3Types, each created once (which sets its static Instance). Element types come
    // first, since an array type reads its element type's Instance in its constructor.
    private static ES3Type Find(Type type)
    {
        if (s_types == null)
        {
            List<Type> found = EasySaveTypes.Find(typeof(ES3Type));
            found.Sort((a, b) => typeof(ES3ArrayType).IsAssignableFrom(a).CompareTo(typeof(ES3ArrayType).IsAssignableFrom(b)));
            s_types = new Dictionary<Type, ES3Type>();
            foreach (Type t in found)
            {
                var es3 = (ES3Type)Activator.CreateInstance(t);
                s_types[es3.type] = es3;
            }
        }
        ES3Type result;
        s_types.TryGetValue(type, out result);
        return result;
    }
}

internal static class EasySaveTypes
{
    // Concrete subclasses of baseType with a public parameterless constructor, in this assembly and
    // every assembly built on it, loaded or beside the program (as Unity has all script assemblies
    // loaded), so the game's types are found even before its assembly is first touched.
    internal static List<Type> Find(Type baseType)
    {
        Assembly stubs = baseType.Assembly;
        string stubsName = stubs.GetName().Name;
        var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
        {
            try
            {
                assemblies.Add(Assembly.Load(AssemblyName.GetAssemblyName(file)));
            }
            catch (Exception e) when (e is IOException || e is BadImageFormatException)
            {
            }
        }
        var seen = new HashSet<Assembly>();
        var result = new List<Type>();
        foreach (Assembly assembly in assemblies)
        {
            if (assembly.IsDynamic || !seen.Add(assembly)
                || (assembly != stubs && !Array.Exists(assembly.GetReferencedAssemblies(), r => r.Name == stubsName)))
            {
                continue;
            }
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsSubclassOf(baseType) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    result.Add(type);
                }
            }
        }
        return result;
    }
}
