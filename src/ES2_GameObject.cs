/*
 * Saves a GameObject as the list of its components that have a registered ES2Type, each stored as
 * a type hash followed by the component's data. On load it reuses or adds a component of each
 * stored type and fills it in. Read(reader) makes a new GameObject and passes it to the
 * two-argument Read.
 */
using UnityEngine;

using System.Collections.Generic;

public sealed class ES2_GameObject : ES2Type
{
	public ES2_GameObject() : base(typeof(UnityEngine.GameObject)){  }
	
	public override void Write(object data, ES2Writer writer)
    {
		UnityEngine.GameObject instance = (UnityEngine.GameObject)data;
		
		
		var components = instance.GetComponents(typeof(UnityEngine.Component));
		List<Component> savedComponents = new List<Component>();
		foreach (var comp in components)
		{
			var es2Type = ES2TypeManager.GetES2Type(comp.GetType());
			if(es2Type != null)
			savedComponents.Add(comp);
		}
		
		
		// The count covers only the filtered components, so Read's loop runs once for each
		// hash-and-data pair written below.
		writer.Write(savedComponents.Count);
		
		
		foreach (var comp in savedComponents)
		{
			var type = ES2TypeManager.GetES2Type(comp.GetType());
			writer.Write(type.hash);
			writer.Write(comp);
			
		}
        
	}		
	
	public override void Read(ES2Reader reader, object c){
		
		UnityEngine.GameObject instance = (UnityEngine.GameObject)c;
		
		
		var len = reader.Read<int>();
		
		
		for (int i=0; i < len; i++)
		{
			var type = ES2TypeManager.GetES2Type(reader.Read<int>());
			
			var comp = instance.GetComponent(type.type);
			
			if(comp == null)
			comp = instance.AddComponent(type.type);
			
			reader.Read<object>(type, comp);
		}
		
		
	}
	
	
	public override object Read(ES2Reader reader)
	{
		UnityEngine.GameObject instance = new UnityEngine.GameObject();
		
		Read(reader, instance);
		
		return instance;
	}
	
}
