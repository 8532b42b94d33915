#if !ES3_NOAUDIO

using UnityEngine;
using System.ComponentModel;


[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base(typeof(UnityEngine.AudioClip)){ key = 25; }
	
	public override void Write(object data, ES2Writer writer)
    {
		UnityEngine.AudioClip instance = (UnityEngine.AudioClip)data;
        writer.writer.Write((byte)5);
		
		float[] sampleData = new float[instance.samples * instance.channels];
		instance.GetData(sampleData, 0);
		
		writer.writer.Write(instance.name);
		writer.writer.Write(instance.samples);
		writer.writer.Write(instance.channels);
		writer.writer.Write(instance.frequency);
		
		writer.Write(sampleData);
	}
	
	public override object Read(ES2Reader reader){
		UnityEngine.AudioClip instance = null;
		byte count = reader.reader.ReadByte();
		
		string name = string.Empty;
		int samples = 0;
		int channels = 0;
		int frequency = 0;
		
		
		for(int i=0; i<count; i++){
			switch(i){
				case 0:
					name = reader.reader.ReadString();
					break;
				case 1:
					samples = reader.reader.ReadInt32();
					break;
				case 2:
					channels = reader.reader.ReadInt32();
					break;
				case 3:
					frequency = reader.reader.ReadInt32();
					break;
				case 4:
					instance = UnityEngine.AudioClip.Create(name, samples, channels, frequency, false);
					
					var sampleData = reader.ReadArray<float>(new ES2_float());
					
					instance.SetData(sampleData, 0);
					
					break;
				default:
					return instance;
			}
		}
		
		
		return instance;
	}
}

#endif
