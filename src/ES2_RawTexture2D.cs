/*
 * Saves a Texture2D as raw pixel bytes plus sampler settings, led by a byte giving how many
 * entries follow. Read(reader) starts from an empty 0×0 texture. The two-argument Read takes the
 * shape and pixels as entry 0, and filterMode, anisoLevel, wrapMode and mipMapBias as entries 1 to
 * 4.
 */
using UnityEngine;


public sealed class ES2_RawTexture2D : ES2Type
{
	public ES2_RawTexture2D() : base(typeof(UnityEngine.Texture2D)){ key = 17; }

	public override void Write(object data, ES2Writer writer)
    {
		UnityEngine.Texture2D instance = (UnityEngine.Texture2D)data;
        writer.writer.Write((byte)6);
        // The size, format and mip chain come first, so Read can shape the texture the bytes fit.
        writer.writer.Write(instance.width);
        writer.writer.Write(instance.height);
        writer.writer.Write((int)instance.format);
        writer.writer.Write(instance.mipmapCount > 1);
        byte[] bytes = instance.GetRawTextureData();
        writer.writer.Write(bytes.Length);
        writer.writer.Write(bytes);
        writer.writer.Write((int)instance.filterMode);
        writer.writer.Write(instance.anisoLevel);
        writer.writer.Write((int)instance.wrapMode);
        writer.writer.Write(instance.mipMapBias);
	}

	public override object Read(ES2Reader reader){
		UnityEngine.Texture2D instance = new UnityEngine.Texture2D(0,0);
	
		Read(reader, instance);
		
		return instance;
	}
	
	public override void Read(ES2Reader reader, object obj){
		UnityEngine.Texture2D instance = (UnityEngine.Texture2D)obj;
		
		byte count = reader.reader.ReadByte();
		for(int i=0; i<count; i++){
			switch(i){
				case 0:
					// C# evaluates arguments left to right, so width, height, format and the
					// mipmap flag are read in the order Write stored them; the length-prefixed
					// bytes then fill the resized texture, and Apply uploads them.
					instance.Resize(reader.reader.ReadInt32(), reader.reader.ReadInt32(), (TextureFormat)reader.reader.ReadInt32(), reader.reader.ReadBoolean());
					instance.LoadRawTextureData(reader.reader.ReadBytes(reader.reader.ReadInt32()));
					instance.Apply();
					break;
				case 1:
					instance.filterMode = (FilterMode)reader.reader.ReadInt32();
					break;
				case 2:
					instance.anisoLevel = reader.reader.ReadInt32();
					break;
				case 3:
					instance.wrapMode = (TextureWrapMode)reader.reader.ReadInt32();
					break;
				case 4:
					instance.mipMapBias = reader.reader.ReadSingle();
					break;
				// A count above five reaches this case and returns without reading, so the written
				// count of 6 ends the loop right after mipMapBias.
				default:
					return;
			}
		}
	}
	
}
