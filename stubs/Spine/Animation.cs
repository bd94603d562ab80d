/*
 * Stand-in for the Spine runtime (spine-csharp 2.x): animations, the curve and translate timelines
 * that src/Spine/Timeline.cs builds on, and the AnimationState that plays animations on tracks.
 */
using System;
using System.Text;

namespace Spine
{
	public interface Timeline
	{
		void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
	}

	/// <summary>
	/// A timeline whose keys are eased towards the next key: linear, stepped (holds the key) or a
	/// bezier curve kept as BEZIER_SEGMENTS sampled points per frame.
	/// </summary>
	public abstract class CurveTimeline : Timeline
	{
		protected const float LINEAR = 0, STEPPED = 1, BEZIER = 2;
		protected const int BEZIER_SEGMENTS = 10, BEZIER_SIZE = BEZIER_SEGMENTS * 2 - 1;

		private float[] curves; // type, x, y, ... per frame but the last

		public int FrameCount { get { return curves.Length / BEZIER_SIZE + 1; } }

		public CurveTimeline(int frameCount)
		{
			if (frameCount <= 0) throw new ArgumentException("frameCount must be > 0: " + frameCount, "frameCount");
			curves = new float[(frameCount - 1) * BEZIER_SIZE];
		}

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

		public void SetLinear(int frameIndex)
		{
			curves[frameIndex * BEZIER_SIZE] = LINEAR;
		}

		public void SetStepped(int frameIndex)
		{
			curves[frameIndex * BEZIER_SIZE] = STEPPED;
		}

		/// <summary>
		/// Samples the cubic bezier from (0,0) to (1,1) with control points (cx1,cy1) and (cx2,cy2)
		/// by forward differencing.
		/// </summary>
		public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2)
		{
			float subdiv1 = 1f / BEZIER_SEGMENTS, subdiv2 = subdiv1 * subdiv1, subdiv3 = subdiv2 * subdiv1;
			float pre1 = 3 * subdiv1, pre2 = 3 * subdiv2, pre4 = 6 * subdiv2, pre5 = 6 * subdiv3;
			float tmp1x = -cx1 * 2 + cx2, tmp1y = -cy1 * 2 + cy2, tmp2x = (cx1 - cx2) * 3 + 1, tmp2y = (cy1 - cy2) * 3 + 1;
			float dfx = cx1 * pre1 + tmp1x * pre2 + tmp2x * subdiv3, dfy = cy1 * pre1 + tmp1y * pre2 + tmp2y * subdiv3;
			float ddfx = tmp1x * pre4 + tmp2x * pre5, ddfy = tmp1y * pre4 + tmp2y * pre5;
			float dddfx = tmp2x * pre5, dddfy = tmp2y * pre5;

			int i = frameIndex * BEZIER_SIZE;
			curves[i++] = BEZIER;
			float x = dfx, y = dfy;
			for (int n = i + BEZIER_SIZE - 1; i < n; i += 2)
			{
				curves[i] = x;
				curves[i + 1] = y;
				dfx += ddfx; dfy += ddfy;
				ddfx += dddfx; ddfy += dddfy;
				x += dfx; y += dfy;
			}
		}

		/// <summary>Eases a 0..1 percent between frameIndex and the next frame by that frame's curve.</summary>
		public float GetCurvePercent(int frameIndex, float percent)
		{
			int i = frameIndex * BEZIER_SIZE;
			float type = curves[i];
			if (type == LINEAR) return percent;
			if (type == STEPPED) return 0;
			i++;
			float x = 0;
			for (int start = i, n = i + BEZIER_SIZE - 1; i < n; i += 2)
			{
				x = curves[i];
				if (x >= percent)
				{
					float prevX = i == start ? 0 : curves[i - 2], prevY = i == start ? 0 : curves[i - 1];
					return prevY + (curves[i + 1] - prevY) * (percent - prevX) / (x - prevX);
				}
			}
			float y = curves[i - 1];
			return y + (1 - y) * (percent - x) / (1 - x); // The last point is 1,1.
		}
	}

	/// <summary>Moves a bone by keyed x and y, added to its setup position.</summary>
	public class TranslateTimeline : CurveTimeline
	{
		protected const int PREV_FRAME_TIME = -3, FRAME_X = 1, FRAME_Y = 2;

		public int boneIndex;
		public float[] frames; // time, x, y, ...

		public TranslateTimeline(int frameCount)
			: base(frameCount)
		{
			frames = new float[frameCount * 3];
		}

		public void SetFrame(int frameIndex, float time, float x, float y)
		{
			frameIndex *= 3;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = x;
			frames[frameIndex + 2] = y;
		}

		override public void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
		{
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];
			if (time >= frames[frames.Length - 3])
			{ // Time is after last frame.
				bone.x += (bone.data.x + frames[frames.Length - 2] - bone.x) * alpha;
				bone.y += (bone.data.y + frames[frames.Length - 1] - bone.y) * alpha;
				return;
			}

			int frame = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frame - 2], prevY = frames[frame - 1], frameTime = frames[frame];
			float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent(frame / 3 - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			bone.x += (bone.data.x + prevX + (frames[frame + FRAME_X] - prevX) * percent - bone.x) * alpha;
			bone.y += (bone.data.y + prevY + (frames[frame + FRAME_Y] - prevY) * percent - bone.y) * alpha;
		}
	}

	public class Animation
	{
		public string name;
		public ExposedList<Timeline> timelines;
		public float duration;

		public Animation(string name, ExposedList<Timeline> timelines, float duration)
		{
			this.name = name; this.timelines = timelines; this.duration = duration;
		}

		/// <summary>Poses the skeleton at the given time; a looping animation wraps time by its duration.</summary>
		public void Apply(Skeleton skeleton, float lastTime, float time, bool loop, ExposedList<Event> events)
		{
			if (loop && duration != 0)
			{
				time %= duration;
				if (lastTime > 0) lastTime %= duration;
			}
			for (int i = 0; i < timelines.Count; i++)
				timelines.Items[i].Apply(skeleton, lastTime, time, events, 1);
		}

		/// <summary>
		/// Index of the first key (its time slot) later than target, where keys are step floats
		/// apart. Callers have checked that target lies between the first and the last key.
		/// </summary>
		public static int binarySearch(float[] values, float target, int step)
		{
			int low = 0, high = values.Length / step - 2;
			if (high == 0) return step;
			int current = high >> 1;
			while (true)
			{
				if (values[(current + 1) * step] <= target) low = current + 1;
				else high = current;
				if (low == high) return (low + 1) * step;
				current = (low + high) >> 1;
			}
		}
	}

	public class TrackEntry
	{
		public Animation animation;
		public bool loop;
		public float time, lastTime = -1, endTime;

		override public string ToString()
		{
			return animation.name;
		}
	}

	/// <summary>
	/// Plays one animation per track. Complete fires each time an animation reaches its end (with
	/// the count of loops so far); End fires when a track's entry is replaced or cleared, while the
	/// entry is still current, and a non-looping entry is cleared once it has been applied at its end.
	/// </summary>
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate End;
		public event CompleteDelegate Complete;

		private readonly SkeletonData data;
		private readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();
		private readonly ExposedList<Event> events = new ExposedList<Event>();

		public AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks.Items[i];
				if (current == null) continue;
				current.time += delta;
				float endTime = current.endTime, time = current.time;
				if (current.loop ? current.lastTime % endTime > time % endTime : current.lastTime < endTime && time >= endTime)
				{
					if (Complete != null) Complete(this, i, (int)(time / endTime));
				}
				if (!current.loop && current.lastTime >= endTime) ClearTrack(i);
			}
		}

		public void Apply(Skeleton skeleton)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry current = tracks.Items[i];
				if (current == null) continue;
				float time = current.time;
				if (!current.loop && time > current.endTime) time = current.endTime;
				events.Clear();
				current.animation.Apply(skeleton, current.lastTime, time, current.loop, events);
				current.lastTime = current.time;
			}
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= tracks.Count) return;
			TrackEntry current = tracks.Items[trackIndex];
			if (current == null) return;
			if (End != null) End(this, trackIndex);
			tracks.Items[trackIndex] = null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = data.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName);
			TrackEntry entry = new TrackEntry { animation = animation, loop = loop, endTime = animation.duration };
			while (tracks.Count <= trackIndex) tracks.Add(null);
			if (tracks.Items[trackIndex] != null && End != null) End(this, trackIndex);
			tracks.Items[trackIndex] = entry;
			return entry;
		}

		/// <summary>The names of the animations playing, track by track.</summary>
		override public string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			for (int i = 0; i < tracks.Count; i++)
			{
				if (tracks.Items[i] == null) continue;
				if (buffer.Length > 0) buffer.Append(", ");
				buffer.Append(tracks.Items[i]);
			}
			return buffer.Length == 0 ? "<none>" : buffer.ToString();
		}
	}
}
