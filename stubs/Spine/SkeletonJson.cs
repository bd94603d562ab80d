/*
 * Stand-in for the Spine runtime (spine-csharp 2.x): reads Spine's JSON skeleton format (bones,
 * slots, the default skin's attachment names, and bone rotate/translate/scale animations).
 */
using System;
using System.Text.Json;

namespace Spine
{
	public class SkeletonJson
	{
		/// <summary>
		/// Unlike the runtime's string overload, which takes a file path, this parses the string
		/// itself as JSON; a bone's parent and length, slot colors, attachment geometry and every
		/// skin but "default" are not read.
		/// </summary>
		public SkeletonData ReadSkeletonData(string json)
		{
			SkeletonData data = new SkeletonData();
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				JsonElement root = document.RootElement, map;
				if (root.TryGetProperty("bones", out map))
					foreach (JsonElement bone in map.EnumerateArray())
						data.bones.Add(new BoneData(bone.GetProperty("name").GetString())
						{
							x = Float(bone, "x", 0), y = Float(bone, "y", 0), rotation = Float(bone, "rotation", 0),
							scaleX = Float(bone, "scaleX", 1), scaleY = Float(bone, "scaleY", 1)
						});
				if (root.TryGetProperty("slots", out map))
					foreach (JsonElement slot in map.EnumerateArray())
					{
						JsonElement attachment;
						string boneName = slot.GetProperty("bone").GetString();
						int boneIndex = data.FindBoneIndex(boneName);
						if (boneIndex < 0) throw new Exception("Slot bone not found: " + boneName);
						data.slots.Add(new SlotData(slot.GetProperty("name").GetString(), boneIndex,
							slot.TryGetProperty("attachment", out attachment) ? attachment.GetString() : null));
					}
				if (root.TryGetProperty("skins", out map) && map.TryGetProperty("default", out map))
					foreach (JsonProperty slot in map.EnumerateObject())
						foreach (JsonProperty attachment in slot.Value.EnumerateObject())
							data.attachments[(data.FindSlotIndex(slot.Name), attachment.Name)] = new Attachment(attachment.Name);
				if (root.TryGetProperty("animations", out map))
					foreach (JsonProperty animation in map.EnumerateObject())
						data.animations.Add(ReadAnimation(animation.Name, animation.Value, data));
			}
			return data;
		}

		/// <summary>
		/// Only an animation's "bones" timelines are read here; the runtime also reads its slot,
		/// event and draw order timelines, which are dropped.
		/// </summary>
		private static Animation ReadAnimation(string name, JsonElement map, SkeletonData data)
		{
			ExposedList<Timeline> timelines = new ExposedList<Timeline>();
			float duration = 0;
			JsonElement bones;
			if (!map.TryGetProperty("bones", out bones)) return new Animation(name, timelines, duration);
			foreach (JsonProperty bone in bones.EnumerateObject())
			{
				int boneIndex = data.FindBoneIndex(bone.Name);
				if (boneIndex < 0) throw new Exception("Bone not found: " + bone.Name);
				foreach (JsonProperty keys in bone.Value.EnumerateObject())
				{
					int frameCount = keys.Value.GetArrayLength(), frameIndex = 0;
					if (keys.Name == "rotate")
					{
						RotateTimeline timeline = new RotateTimeline(frameCount) { BoneIndex = boneIndex };
						foreach (JsonElement key in keys.Value.EnumerateArray())
						{
							timeline.SetFrame(frameIndex, Float(key, "time", 0), Float(key, "angle", 0));
							ReadCurve(timeline, frameIndex++, key);
						}
						timelines.Add(timeline);
						duration = Math.Max(duration, timeline.Frames[frameCount * 2 - 2]);
					}
					else if (keys.Name == "translate" || keys.Name == "scale")
					{
						float setup = keys.Name == "scale" ? 1 : 0;
						TranslateTimeline timeline = keys.Name == "scale" ? new ScaleTimeline(frameCount) : new TranslateTimeline(frameCount);
						timeline.boneIndex = boneIndex;
						foreach (JsonElement key in keys.Value.EnumerateArray())
						{
							timeline.SetFrame(frameIndex, Float(key, "time", 0), Float(key, "x", setup), Float(key, "y", setup));
							ReadCurve(timeline, frameIndex++, key);
						}
						timelines.Add(timeline);
						duration = Math.Max(duration, timeline.frames[frameCount * 3 - 3]);
					}
					else
						throw new Exception("Invalid timeline type for a bone: " + keys.Name + " (" + bone.Name + ")");
				}
			}
			return new Animation(name, timelines, duration);
		}

		/// <summary>"curve" is "stepped" or [cx1, cy1, cx2, cy2]; without it the frame is linear.</summary>
		private static void ReadCurve(CurveTimeline timeline, int frameIndex, JsonElement key)
		{
			JsonElement curve;
			if (frameIndex == timeline.FrameCount - 1 || !key.TryGetProperty("curve", out curve)) return;
			if (curve.ValueKind == JsonValueKind.String && curve.GetString() == "stepped")
				timeline.SetStepped(frameIndex);
			else if (curve.ValueKind == JsonValueKind.Array)
				timeline.SetCurve(frameIndex, curve[0].GetSingle(), curve[1].GetSingle(), curve[2].GetSingle(), curve[3].GetSingle());
		}

		private static float Float(JsonElement map, string name, float defaultValue)
		{
			JsonElement value;
			return map.TryGetProperty(name, out value) ? value.GetSingle() : defaultValue;
		}
	}
}
