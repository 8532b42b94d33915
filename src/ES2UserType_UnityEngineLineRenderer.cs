/*
 * Serializes a LineRenderer as a fixed, unnamed sequence of values: width and colour settings,
 * geometry options, renderer, material, lighting and sorting settings, a trailing group of
 * repeated lighting and shadow values, and finally the point array. Read(reader) gets an instance
 * through GetOrCreate and fills it with the two-argument Read, which consumes the values in
 * exactly the order Write produced them. Any field that is added, removed or moved must therefore
 * change in both methods together.
 */
using UnityEngine;

public class ES2UserType_UnityEngineLineRenderer : ES2Type
{
	public ES2UserType_UnityEngineLineRenderer() : base(typeof(UnityEngine.LineRenderer)){}
	
	
	
	public override void Write(object obj, ES2Writer writer)
    {
		UnityEngine.LineRenderer instance = (UnityEngine.LineRenderer)obj;
		writer.Write(instance.startWidth);
		writer.Write(instance.endWidth);
		writer.Write(instance.widthMultiplier);
		writer.Write(instance.startColor);
		writer.Write(instance.endColor);
		writer.Write(instance.colorGradient);
		// positionCount is saved early so that Read sets the point count before the positions are
		// restored at the end; the array written last has this many entries.
		writer.Write(instance.positionCount);
		
		writer.Write(instance.useWorldSpace);
		writer.Write(instance.loop);
		writer.Write(instance.numCornerVertices);
		writer.Write(instance.numCapVertices);
		writer.Write(instance.textureMode);
		writer.Write(instance.alignment);
		
		
		writer.Write(instance.enabled);
		writer.Write(instance.shadowCastingMode);
		writer.Write(instance.receiveShadows);
		
		// Both the per-renderer and the shared material values are written, each first as a single
		// Material and then as an array, and Read assigns them back in the same four steps.
		writer.Write(instance.material);
		writer.Write(instance.sharedMaterial);
		writer.Write(instance.materials);
		writer.Write(instance.sharedMaterials);
		
		writer.Write(instance.lightmapIndex);
		writer.Write(instance.realtimeLightmapIndex);
		writer.Write(instance.lightmapScaleOffset);
		writer.Write(instance.motionVectorGenerationMode);
		writer.Write(instance.realtimeLightmapScaleOffset);
		writer.Write(instance.lightProbeUsage);
		writer.Write(instance.lightProbeProxyVolumeOverride);
		writer.Write(instance.probeAnchor);
		writer.Write(instance.reflectionProbeUsage);
		
		
		writer.Write(instance.sortingLayerName);
		writer.Write(instance.sortingLayerID);
		writer.Write(instance.sortingOrder);
		
		
		// This trailing group writes lightmapScaleOffset, probeAnchor, shadowCastingMode and
		// lightProbeUsage a second time; Read consumes the same four values after sortingOrder, so
		// both sides stay at the same stream position.
		if(instance.lightmapScaleOffset != null)
		writer.Write(instance.lightmapScaleOffset);
		
		writer.Write(instance.probeAnchor);
		
		if (instance.shadowCastingMode != null)
		writer.Write(instance.shadowCastingMode);
		
		
		if (instance.lightProbeUsage != null)
		writer.Write(instance.lightProbeUsage);
		
		// GetPositions copies the points into an array sized from positionCount; for example, a
		// line with 3 points writes an array of 3 Vector3 values.
		Vector3[] positions = new Vector3[instance.positionCount];
		instance.GetPositions(positions);
		
		writer.Write(positions);
	}
	
	public override object Read(ES2Reader reader)
	{
		UnityEngine.LineRenderer instance = GetOrCreate<UnityEngine.LineRenderer>();
		Read(reader, instance);
		return instance;
	}
	
	
	public override void Read(ES2Reader reader, object c)
	{
		UnityEngine.LineRenderer instance = (UnityEngine.LineRenderer)c;
		instance.startWidth = reader.Read<System.Single>();
		instance.endWidth = reader.Read<System.Single>();
		instance.widthMultiplier = reader.Read<System.Single>();
		instance.startColor = reader.Read<UnityEngine.Color>();
		instance.endColor = reader.Read<UnityEngine.Color>();
		instance.colorGradient = reader.Read<UnityEngine.Gradient>();
		// Setting positionCount here sizes the line before the saved points arrive; SetPositions
		// at the end then fills those slots.
		instance.positionCount = reader.Read<System.Int32>();
		instance.useWorldSpace = reader.Read<System.Boolean>();
		instance.loop = reader.Read<System.Boolean>();
		instance.numCornerVertices = reader.Read<System.Int32>();
		instance.numCapVertices = reader.Read<System.Int32>();
		instance.textureMode = reader.Read<UnityEngine.LineTextureMode>();
		instance.alignment = reader.Read<UnityEngine.LineAlignment>();
		instance.enabled = reader.Read<System.Boolean>();
		instance.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
		instance.receiveShadows = reader.Read<System.Boolean>();
		instance.material = reader.Read<UnityEngine.Material>();
		instance.sharedMaterial = reader.Read<UnityEngine.Material>();
		instance.materials = reader.ReadArray<UnityEngine.Material>();
		instance.sharedMaterials = reader.ReadArray<UnityEngine.Material>();
		instance.lightmapIndex = reader.Read<System.Int32>();
		instance.realtimeLightmapIndex = reader.Read<System.Int32>();
		instance.lightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		instance.motionVectorGenerationMode = reader.Read<UnityEngine.MotionVectorGenerationMode>();
		instance.realtimeLightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		instance.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
		instance.lightProbeProxyVolumeOverride = reader.Read<UnityEngine.GameObject>();
		instance.probeAnchor = reader.Read<UnityEngine.Transform>();
		instance.reflectionProbeUsage = reader.Read<UnityEngine.Rendering.ReflectionProbeUsage>();
		instance.sortingLayerName = reader.Read<System.String>();
		instance.sortingLayerID = reader.Read<System.Int32>();
		instance.sortingOrder = reader.Read<System.Int32>();
		
		
		// These reads mirror the trailing group in Write and must stay in the same order, or every
		// later value, including the positions, would be read from the wrong offset.
		if (instance.lightmapScaleOffset != null)
		instance.lightmapScaleOffset = reader.Read<UnityEngine.Vector4>();
		
		
		instance.probeAnchor = reader.Read<UnityEngine.Transform>();
		
		
		if (instance.shadowCastingMode != null)
		instance.shadowCastingMode = reader.Read<UnityEngine.Rendering.ShadowCastingMode>();
		
		
		if (instance.lightProbeUsage != null)
		instance.lightProbeUsage = reader.Read<UnityEngine.Rendering.LightProbeUsage>();
		
		instance.SetPositions(reader.ReadArray<Vector3>());
	}
}
