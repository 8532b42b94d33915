/*
 * Saves five settings of a UI Text component (alignment, horizontal and vertical overflow, font
 * style and hideFlags) as an unnamed sequence; Read gets an instance from GetOrCreate, and the
 * two-argument Read assigns the values back.
 */
using UnityEngine;

public class ES2UserType_UnityEngineUIText : ES2Type
{
	public ES2UserType_UnityEngineUIText() : base(typeof(UnityEngine.UI.Text)){}
	
	
	
	public override void Write(object obj, ES2Writer writer)
    {
		UnityEngine.UI.Text instance = (UnityEngine.UI.Text)obj;
		writer.Write(instance.alignment);
		writer.Write(instance.horizontalOverflow);
		writer.Write(instance.verticalOverflow);
		writer.Write(instance.fontStyle);
		writer.Write(instance.hideFlags);
	}
	
	public override object Read(ES2Reader reader)
	{
		UnityEngine.UI.Text instance = GetOrCreate<UnityEngine.UI.Text>();
		Read(reader, instance);
		return instance;
	}
	
	
	/// <summary>
	/// Values are read by position, so this order must match the writes in Write; swapping two
	/// lines would assign a saved value to the wrong setting.
	/// </summary>
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.UI.Text instance = (UnityEngine.UI.Text)c;
		instance.alignment = reader.Read<UnityEngine.TextAnchor>();
		instance.horizontalOverflow = reader.Read<UnityEngine.HorizontalWrapMode>();
		instance.verticalOverflow = reader.Read<UnityEngine.VerticalWrapMode>();
		instance.fontStyle = reader.Read<UnityEngine.FontStyle>();
		instance.hideFlags = reader.Read<UnityEngine.HideFlags>();
	}
}
