/*
 * Keeps only a RectTransform's hideFlags: Write emits that one value, and Read obtains an instance
 * through GetOrCreate and lets the two-argument Read set the flags from the stream, so position
 * and size are not saved here.
 */
using UnityEngine;


public class ES2UserType_UnityEngineRectTransform : ES2Type
{
	public ES2UserType_UnityEngineRectTransform() : base(typeof(UnityEngine.RectTransform)){}
	
	
	
	public override void Write(object obj, ES2Writer writer)
    {
		UnityEngine.RectTransform instance = (UnityEngine.RectTransform)obj;
		writer.Write(instance.hideFlags);
	}
	
	public override object Read(ES2Reader reader)
	{
		UnityEngine.RectTransform instance = GetOrCreate<UnityEngine.RectTransform>();
		Read(reader, instance);
		return instance;
	}
	
	
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.RectTransform instance = (UnityEngine.RectTransform)c;
		instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}
