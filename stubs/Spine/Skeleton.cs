/*
 * Stand-in for the Spine runtime (spine-csharp 2.x): skeleton data, a skeleton's bones and slots in
 * their local pose (nothing is drawn, so no world transforms), attachments by name.
 */
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>A list whose backing array is open to the runtime, as Spine's timelines index it.</summary>
	public class ExposedList<T>
	{
		public T[] Items;
		public int Count;

		public ExposedList(int capacity = 4)
		{
			Items = new T[capacity];
		}

		public void Add(T item)
		{
			if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
			Items[Count++] = item;
		}

		public void Clear()
		{
			Array.Clear(Items, 0, Count);
			Count = 0;
		}
	}

	/// <summary>A bone's setup pose.</summary>
	public class BoneData
	{
		public string name;
		public float x, y, rotation, scaleX = 1, scaleY = 1;

		public BoneData(string name) { this.name = name; }
	}

	/// <summary>A bone's current local pose, starting at its setup pose.</summary>
	public class Bone
	{
		public BoneData data;
		public float x, y, rotation, scaleX, scaleY;

		public Bone(BoneData data)
		{
			this.data = data;
			x = data.x; y = data.y; rotation = data.rotation; scaleX = data.scaleX; scaleY = data.scaleY;
		}
	}

	public class SlotData
	{
		public string name;
		public int boneIndex;
		public string attachmentName;

		public SlotData(string name, int boneIndex, string attachmentName)
		{
			this.name = name; this.boneIndex = boneIndex; this.attachmentName = attachmentName;
		}
	}

	public class Attachment
	{
		public string name;

		public Attachment(string name) { this.name = name; }
	}

	/// <summary>A slot on a bone, showing one attachment or none.</summary>
	public class Slot
	{
		public SlotData data;
		public Bone bone;
		public Attachment attachment;

		public Slot(SlotData data, Bone bone) { this.data = data; this.bone = bone; }
	}

	/// <summary>A fired animation event.</summary>
	public class Event
	{
		public string name;
		public float time;

		public Event(string name, float time) { this.name = name; this.time = time; }
	}

	/// <summary>What a skeleton file holds: bones, slots, the default skin's attachments, animations.</summary>
	public class SkeletonData
	{
		public List<BoneData> bones = new List<BoneData>();
		public List<SlotData> slots = new List<SlotData>();
		/// <summary>Keyed by slot index and attachment name.</summary>
		public Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();
		public List<Animation> animations = new List<Animation>();

		public int FindBoneIndex(string boneName)
		{
			return bones.FindIndex(b => b.name == boneName);
		}

		public int FindSlotIndex(string slotName)
		{
			return slots.FindIndex(s => s.name == slotName);
		}

		public Animation FindAnimation(string animationName)
		{
			return animations.Find(a => a.name == animationName);
		}

		public Attachment GetAttachment(int slotIndex, string attachmentName)
		{
			Attachment attachment;
			attachments.TryGetValue((slotIndex, attachmentName), out attachment);
			return attachment;
		}
	}

	/// <summary>One posed instance of skeleton data.</summary>
	public class Skeleton
	{
		public SkeletonData data;
		public ExposedList<Bone> bones;
		public ExposedList<Slot> slots;

		public Skeleton(SkeletonData data)
		{
			this.data = data;
			bones = new ExposedList<Bone>(data.bones.Count);
			foreach (BoneData boneData in data.bones) bones.Add(new Bone(boneData));
			slots = new ExposedList<Slot>(data.slots.Count);
			for (int i = 0; i < data.slots.Count; i++)
			{
				SlotData slotData = data.slots[i];
				Slot slot = new Slot(slotData, bones.Items[slotData.boneIndex]);
				if (slotData.attachmentName != null) slot.attachment = data.GetAttachment(i, slotData.attachmentName);
				slots.Add(slot);
			}
		}

		/// <summary>Shows the named attachment in the named slot; a null name empties the slot.</summary>
		public void SetAttachment(string slotName, string attachmentName)
		{
			int slotIndex = data.FindSlotIndex(slotName);
			if (slotIndex < 0) throw new Exception("Slot not found: " + slotName);
			Attachment attachment = null;
			if (attachmentName != null)
			{
				attachment = data.GetAttachment(slotIndex, attachmentName);
				if (attachment == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
			}
			slots.Items[slotIndex].attachment = attachment;
		}
	}
}
