/*
 * Stores and restores just the hideFlags of a CanvasRenderer: Write puts that single value into
 * the stream, and Read takes an instance from GetOrCreate and hands it to the two-argument Read,
 * which assigns the flags back.
 */
using UnityEngine;

public class ES2UserType_UnityEngineCanvasRenderer : ES2Type
{
	public ES2UserType_UnityEngineCanvasRenderer() : base(typeof(UnityEngine.CanvasRenderer)){}
	
	
	
	public override void Write(object obj, ES2Writer writer)
    {
		UnityEngine.CanvasRenderer instance = (UnityEngine.CanvasRenderer)obj;
		writer.Write(instance.hideFlags);
	}
	
	public override object Read(ES2Reader reader)
	{
		UnityEngine.CanvasRenderer instance = GetOrCreate<UnityEngine.CanvasRenderer>();
		Read(reader, instance);
		return instance;
	}
	
	
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.CanvasRenderer instance = (UnityEngine.CanvasRenderer)c;
		instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}
