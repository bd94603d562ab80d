/*
 * Wraps an AudioSource as a Task whose default coroutine plays the clip and finishes once playback
 * stops. Pause and UnPause keep the source in step with the task's pause state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;
using UnityExtensions;

public class AudioTask : Task{
	private AudioSource m_audioSource;

	public AudioTask(MonoBehaviour monoClass, AudioSource audioSource, IEnumerator coroutine = null) : 
	base(monoClass, coroutine){
		m_audioSource = audioSource;

		//Set up the default taskflow if it is not set already.
		if(coroutine == null){
			m_coroutine = taskFlow();
		} else {
			m_coroutine = coroutine;
		}
	}

	public AudioTask(MonoBehaviour monoClass) : 
	base(monoClass){
	}

	public AudioSource audioSource{
		get{
			return m_audioSource;
		}
		set{
			m_audioSource = value;
		}
	}

	public void setCoroutine(IEnumerator coroutine){
		m_coroutine = coroutine;
	}

	private IEnumerator taskFlow(){
		m_audioSource.Play();
		// Checked once per frame, so the task ends on the first frame the source reports it is not
		// playing.
		while(m_audioSource.isPlaying){
			yield return null;
		}


		yield break;
	}

	public override void Pause(){
		if(m_audioSource != null && m_audioSource.isPlaying){
			m_audioSource.Pause();
		}

		base.Pause();
	}

	public override void UnPause(){
		// Play on a paused source resumes it from where it stopped.
		if(m_audioSource != null && !m_audioSource.isPlaying){
			m_audioSource.Play();
		}

		base.UnPause();
	}
}
