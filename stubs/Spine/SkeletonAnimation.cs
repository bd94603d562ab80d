/*
 * Stand-in for spine-unity 2.x: SkeletonAnimation (global namespace) plays a skeleton's animations
 * each frame, and Spine.Unity.SkeletonDataAsset holds the skeleton's JSON.
 */
using System.Text.Json;
using UnityEngine;
using Spine;
using Spine.Unity;

namespace Spine.Unity
{
	public class SkeletonDataAsset
	{
		public TextAsset skeletonJSON;
		private SkeletonData m_data;

		/// <summary>Reads the JSON once; null when there is none.</summary>
		public SkeletonData GetSkeletonData()
		{
			if (m_data == null && skeletonJSON != null) m_data = new SkeletonJson().ReadSkeletonData(skeletonJSON.text);
			return m_data;
		}
	}
}

/// <summary>
/// Builds a skeleton and an animation state from its data asset, starts AnimationName on track 0
/// and advances the state by the frame's time. With no asset assigned (a placeholder for a missing
/// prefab), the asset and the prefab's settings come from Resources/Spine/&lt;object name&gt;: a
/// Spine skeleton JSON with two more keys, "animationName" and "loop".
/// </summary>
public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public bool loop;
	[SerializeField]
	private string _animationName;

	private bool m_initialized;
	private Skeleton m_skeleton;
	private Spine.AnimationState m_state;

	public Skeleton skeleton { get { if (!m_initialized) Reset(); return m_skeleton; } }
	public Spine.AnimationState state { get { if (!m_initialized) Reset(); return m_state; } }

	/// <summary>Setting a new name starts it on track 0 of the current state, looping as loop says.</summary>
	public string AnimationName
	{
		get { return _animationName; }
		set
		{
			Spine.AnimationState current = state;
			if (_animationName == value) return;
			_animationName = value;
			if (current == null) return;
			if (string.IsNullOrEmpty(value)) current.ClearTrack(0);
			else current.SetAnimation(0, value, loop);
		}
	}

	void Awake()
	{
		if (!m_initialized) Reset();
	}

	/// <summary>A new skeleton in its setup pose and a new state playing AnimationName from its start.</summary>
	public void Reset()
	{
		m_initialized = true;
		if (skeletonDataAsset == null)
		{
			skeletonDataAsset = new SkeletonDataAsset { skeletonJSON = Resources.Load<TextAsset>("Spine/" + name) };
			if (skeletonDataAsset.skeletonJSON != null)
				using (JsonDocument settings = JsonDocument.Parse(skeletonDataAsset.skeletonJSON.text))
				{
					JsonElement value;
					if (settings.RootElement.TryGetProperty("animationName", out value)) _animationName = value.GetString();
					if (settings.RootElement.TryGetProperty("loop", out value)) loop = value.GetBoolean();
				}
		}
		SkeletonData data = skeletonDataAsset.GetSkeletonData();
		if (data == null)
		{
			Debug.LogError("Missing SkeletonData for " + name);
			m_skeleton = null;
			m_state = null;
			return;
		}
		m_skeleton = new Skeleton(data);
		m_state = new Spine.AnimationState(data);
		if (!string.IsNullOrEmpty(_animationName))
		{
			m_state.SetAnimation(0, _animationName, loop);
			Advance(0);
		}
	}

	void Update()
	{
		Advance(Time.deltaTime);
	}

	private void Advance(float deltaTime)
	{
		if (state == null) return;
		m_state.Update(deltaTime);
		m_state.Apply(m_skeleton);
	}
}
