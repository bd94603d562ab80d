/*
 * On Start, logs an error, takes the assigned SkeletonAnimation's skeleton and sets the attachment
 * of slot "__0016_DUMMY" to null, hiding it.
 */
using UnityEngine;

public class MellazaSpineScript : MonoBehaviour {

	[SerializeField]
	private SkeletonAnimation m_SkeletonAnimation;
	public Spine.Skeleton m_Skeleton;

	// Use this for initialization
	void Start () {
		Debug.LogError ("Invisible Dummy!");
		m_Skeleton = m_SkeletonAnimation.skeleton;
		m_Skeleton.SetAttachment("__0016_DUMMY",null);
	}
}
