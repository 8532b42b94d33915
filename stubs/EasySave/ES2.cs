// Stand-in for Easy Save 2: ES2Writer/ES2Reader over a binary stream, using the ES2Type converters found by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public abstract class ES2Type
{
    public readonly Type type;
    // Stable across runs (a hash of the type's full name), so it can be stored to pick the converter.
    public readonly int hash;
    public byte key;

    protected ES2Type(Type type)
    {
        this.type = type;
        hash = unchecked((int)2166136261);
        foreach (char c in type.FullName)
        {
            hash = unchecked((hash ^ c) * 16777619);
        }
    }

    public abstract void Write(object data, ES2Writer writer);

    public abstract object Read(ES2Reader reader);

    public virtual void Read(ES2Reader reader, object obj)
    {
        throw new NotSupportedException(GetType().Name + " cannot read into an existing object");
    }

    // A component of type T on a new GameObject.
    protected T GetOrCreate<T>() where T : Component
    {
        var gameObject = new GameObject(typeof(T).Name);
        T component = gameObject.GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }
}

public static class ES2TypeManager
{
    private static Dictionary<Type, ES2Type> s_byType;
    private static Dictionary<int, ES2Type> s_byHash;

    public static ES2Type GetES2Type(Type type)
    {
        ES2Type result;
        Types().TryGetValue(type, out result);
        return result;
    }

    public static ES2Type GetES2Type(int hash)
    {
        Types();
        ES2Type result;
        s_byHash.TryGetValue(hash, out result);
        return result;
    }

    private static Dictionary<Type, ES2Type> Types()
    {
        if (s_byType == null)
        {
            var byType = new Dictionary<Type, ES2Type>();
            s_byHash = new Dictionary<int, ES2Type>();
            foreach (Type t in EasySaveTypes.Find(typeof(ES2Type)))
            {
                var es2 = (ES2Type)Activator.CreateInstance(t);
                byType[es2.type] = es2;
                s_byHash[es2.hash] = es2;
            }
            s_byType = byType;
        }
        return s_byType;
    }

    // Public instance fields of a struct, in declaration order.
    internal static FieldInfo[] Fields(Type type)
    {
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
        return fields;
    }
}

// Writes values as Easy Save 2 does, without names: a reference is preceded by a has-value flag; a
// type with an ES2Type goes through it; enums as their underlying number, arrays as length and
// items, other structs (Vector3, Color...) as their fields. Disposing flushes and leaves the stream open.
public class ES2Writer : IDisposable
{
    public readonly BinaryWriter writer;

    public ES2Writer(Stream stream)
    {
        writer = new BinaryWriter(stream, Encoding.UTF8, true);
    }

    public void Write<T>(T value)
    {
        Write(value, typeof(T));
    }

    public void Dispose()
    {
        writer.Dispose();
    }

    private void Write(object value, Type type)
    {
        if (!type.IsValueType)
        {
            writer.Write(value != null);
            if (value == null)
            {
                return;
            }
        }
        ES2Type es2 = ES2TypeManager.GetES2Type(type) ?? ES2TypeManager.GetES2Type(value.GetType());
        if (es2 != null)
        {
            es2.Write(value, this);
            return;
        }
        if (!type.IsValueType)
        {
            type = value.GetType();
        }
        if (type.IsEnum)
        {
            Type underlying = Enum.GetUnderlyingType(type);
            Write(Convert.ChangeType(value, underlying), underlying);
        }
        else if (type.IsArray)
        {
            var array = (Array)value;
            writer.Write(array.Length);
            foreach (object item in array)
            {
                Write(item, type.GetElementType());
            }
        }
        else if (type.IsPrimitive || type == typeof(string))
        {
            switch (value)
            {
                case bool v: writer.Write(v); break;
                case byte v: writer.Write(v); break;
                case sbyte v: writer.Write(v); break;
                case short v: writer.Write(v); break;
                case ushort v: writer.Write(v); break;
                case int v: writer.Write(v); break;
                case uint v: writer.Write(v); break;
                case long v: writer.Write(v); break;
                case ulong v: writer.Write(v); break;
                case char v: writer.Write(v); break;
                case float v: writer.Write(v); break;
                case double v: writer.Write(v); break;
                case string v: writer.Write(v); break;
                default: throw new NotSupportedException("Easy Save 2 cannot write " + type);
            }
        }
        else if (type.IsValueType)
        {
            foreach (FieldInfo field in ES2TypeManager.Fields(type))
            {
                Write(field.GetValue(value), field.FieldType);
            }
        }
        else
        {
            throw new NotSupportedException("Easy Save 2 has no ES2Type for " + type);
        }
    }
}

// Reads what ES2Writer wrote, in the same order and with the same types.
public class ES2Reader
{
    public readonly BinaryReader reader;

    public ES2Reader(Stream stream)
    {
        reader = new BinaryReader(stream, Encoding.UTF8, true);
    }

    public T Read<T>()
    {
        return (T)Read(typeof(T), null);
    }

    // Reads into an existing object through the given converter.
    public void Read<T>(ES2Type type, T obj)
    {
        if (typeof(T).IsValueType || reader.ReadBoolean())
        {
            type.Read(this, obj);
        }
    }

    public T[] ReadArray<T>()
    {
        return (T[])Read(typeof(T[]), null);
    }

    public T[] ReadArray<T>(ES2Type type)
    {
        return (T[])Read(typeof(T[]), type);
    }

    // elementType, if given, reads the items of an array.
    private object Read(Type type, ES2Type elementType)
    {
        if (!type.IsValueType && !reader.ReadBoolean())
        {
            return null;
        }
        ES2Type es2 = ES2TypeManager.GetES2Type(type);
        if (es2 != null)
        {
            return es2.Read(this);
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, Read(Enum.GetUnderlyingType(type), null));
        }
        if (type.IsArray)
        {
            var array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(elementType != null ? elementType.Read(this) : Read(type.GetElementType(), null), i);
            }
            return array;
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean: return reader.ReadBoolean();
            case TypeCode.Byte: return reader.ReadByte();
            case TypeCode.SByte: return reader.ReadSByte();
            case TypeCode.Int16: return reader.ReadInt16();
            case TypeCode.UInt16: return reader.ReadUInt16();
            case TypeCode.Int32: return reader.ReadInt32();
            case TypeCode.UInt32: return reader.ReadUInt32();
            case TypeCode.Int64: return reader.ReadInt64();
            case TypeCode.UInt64: return reader.ReadUInt64();
            case TypeCode.Char: return reader.ReadChar();
            case TypeCode.Single: return reader.ReadSingle();
            case TypeCode.Double: return reader.ReadDouble();
            case TypeCode.String: return reader.ReadString();
        }
        if (type.IsValueType)
        {
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in ES2TypeManager.Fields(type))
            {
                field.SetValue(value, Read(field.FieldType, null));
            }
            return value;
        }
        throw new NotSupportedException("Easy Save 2 has no ES2Type for " + type);
    }
}

public sealed class ES2_float : ES2Type
{
    public ES2_float() : base(typeof(float))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        writer.writer.Write((float)data);
    }

    public override object Read(ES2Reader reader)
    {
        return reader.reader.ReadSingle();
    }
}

public sealed class ES2_Gradient : ES2Type
{
    public ES2_Gradient() : base(typeof(Gradient))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        var gradient = (Gradient)data;
        writer.Write(gradient.colorKeys);
        writer.Write(gradient.alphaKeys);
    }

    public override object Read(ES2Reader reader)
    {
        return new Gradient { colorKeys = reader.ReadArray<GradientColorKey>(), alphaKeys = reader.ReadArray<GradientAlphaKey>() };
    }
}

public sealed class ES2_Material : ES2Type
{
    public ES2_Material() : base(typeof(Material))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        var material = (Material)data;
        writer.Write(material.name);
        writer.Write(material.color);
        writer.Write(material.mainTextureScale);
        writer.Write(material.mainTextureOffset);
    }

    public override object Read(ES2Reader reader)
    {
        var material = new Material();
        material.name = reader.Read<string>();
        material.color = reader.Read<Color>();
        material.mainTextureScale = reader.Read<Vector2>();
        material.mainTextureOffset = reader.Read<Vector2>();
        return material;
    }
}

// A Transform's local position, rotation and scale; read on its own it comes on a new GameObject.
public sealed class ES2_Transform : ES2Type
{
    public ES2_Transform() : base(typeof(Transform))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        var transform = (Transform)data;
        writer.Write(transform.localPosition);
        writer.Write(transform.localRotation);
        writer.Write(transform.localScale);
    }

    public override object Read(ES2Reader reader)
    {
        Transform transform = GetOrCreate<Transform>();
        Read(reader, transform);
        return transform;
    }

    public override void Read(ES2Reader reader, object obj)
    {
        var transform = (Transform)obj;
        transform.localPosition = reader.Read<Vector3>();
        transform.localRotation = reader.Read<Quaternion>();
        transform.localScale = reader.Read<Vector3>();
    }
}
