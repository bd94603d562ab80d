/*
 * Spine timelines that key a bone's rotation or scale and apply it to a skeleton at a given time.
 * Frames are stored flat in one float array: pairs of time and angle for rotation, triples of
 * time, x and y for scale. Apply returns before the first key and holds the last key after the
 * end. Otherwise it finds the next key by binary search, interpolates with that segment's curve,
 * and blends the result into the bone by alpha.
 */
namespace Spine
{
    /// <summary>
    /// Changes a bone's local <see cref="Bone.rotation"/>
    /// </summary>
    public class RotateTimeline : CurveTimeline
    {
        protected const int PREV_FRAME_TIME = -2;
        protected const int FRAME_VALUE = 1;

        internal int boneIndex;

        internal float[] frames; // time, angle, ...

        public RotateTimeline(int frameCount)
            : base(frameCount)
        {
            // Two floats per frame, so 3 frames need 6 slots.
            frames = new float[frameCount << 1];
        }

        public int BoneIndex
        {
            get { return boneIndex; }
            set { boneIndex = value; }
        }

        public float[] Frames
        {
            get { return frames; }
            set { frames = value; }
        } // time, angle, ...

        public void SetFrame(int frameIndex, float time, float angle)
        {
            // Frame 2 lands at slots 4 and 5.
            frameIndex *= 2;
            frames[frameIndex] = time;
            frames[frameIndex + 1] = angle;
        }

        override public void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            float[] frames = this.frames;
            if (time < frames[0])
            	return; // Time is before first frame.

            Bone bone = skeleton.bones.Items[boneIndex];

            if (time >= frames[frames.Length - 2])
            { // Time is after last frame.
                // The target is setup rotation plus the keyed angle; the difference to the current
                // rotation is wrapped into -180..180 so the bone turns the short way, e.g. 350
                // becomes -10.
                float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
                while (amount > 180)
                	amount -= 360;
                while (amount < -180)
                	amount += 360;
                bone.rotation += amount * alpha;
                return;
            }

            // Interpolate between the previous frame and the current frame.
            int frame = Animation.binarySearch(frames, time, 2);
            float prevRotation = frames[frame - 1];
            float frameTime = frames[frame];
            // frame indexes the next key's time and frame - 2 the previous key's time. With keys
            // at 0 and 1 and time 0.25, this gives 1 - (0.25 - 1) / (0 - 1) = 0.25. The value is
            // clamped to 0..1 and eased by curve (frame >> 1) - 1, which is 0 between the first
            // two keys.
            float percent = 1 - (time - frameTime) / (frames[frame + PREV_FRAME_TIME] - frameTime);
            percent = GetCurvePercent((frame >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));
            
            // Wrapping the key-to-key delta takes the short arc: going from 170 to -170, the delta
            // -340 becomes 20.
            float amount2 = frames[frame + FRAME_VALUE] - prevRotation;
            while (amount2 > 180)
            	amount2 -= 360;
            while (amount2 < -180)
            	amount2 += 360;
            amount2 = bone.data.rotation + (prevRotation + amount2 * percent) - bone.rotation;
           
            while (amount2 > 180)
            	amount2 -= 360;
            while (amount2 < -180)
            	amount2 += 360;
           
            // alpha 1 sets the target exactly; 0.5 moves half way from the current rotation.
            bone.rotation += amount2 * alpha;
        }
    }


    /// <summary>
    /// Changes a bone's local <see cref="Bone.scaleX"/> and <see cref="Bone.scaleY"/>.
    /// </summary>
    public class ScaleTimeline : TranslateTimeline
    {
        public ScaleTimeline(int frameCount)
            : base(frameCount)
        {
        }

        override public void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            float[] frames = this.frames;
            if (time < frames[0])
            	return; // Time is before first frame.

            Bone bone = skeleton.bones.Items[boneIndex];
            if (time >= frames[frames.Length - 3])
            { // Time is after last frame.
                // Keyed values multiply the setup scale, so setup 2 with key 1.5 targets 3.
                bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
                bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
                return;
            }

            // Interpolate between the previous frame and the current frame.
            int frame = Animation.binarySearch(frames, time, 3);
            float prevX = frames[frame - 2];
            float prevY = frames[frame - 1];
            float frameTime = frames[frame];
            float percent = 1 - (time - frameTime) / (frames[frame - 3] - frameTime);
            // Same timing as rotation but with a step of 3, so the curve index is frame / 3 - 1.
            percent = GetCurvePercent((frame / 3) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

            bone.scaleX += (bone.data.scaleX * (prevX + (frames[frame + 1] - prevX) * percent) - bone.scaleX) * alpha;
            bone.scaleY += (bone.data.scaleY * (prevY + (frames[frame + 2] - prevY) * percent) - bone.scaleY) * alpha;
        }
    }

}
