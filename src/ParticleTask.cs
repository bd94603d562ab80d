/*
 * Runs a ParticleSystem as a Task. The default coroutine forces the system to play once and
 * restarts every Animation under the system's parent. It then finishes after the system's duration
 * has passed in frame time. Pause and UnPause forward to the particle system before the base task
 * state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;
using UnityExtensions;

public class ParticleTask : Task{
	private ParticleSystem m_particleSystem;

	public ParticleTask(MonoBehaviour monoClass, ParticleSystem particleSystem, IEnumerator coroutine = null) : 
	base(monoClass, coroutine){
		m_particleSystem = particleSystem;
		//Set up the default taskflow if it is not set already.
		if(coroutine == null){
			m_coroutine = taskFlow();
		} else {
			m_coroutine = coroutine;
		}
	}

	public ParticleTask(MonoBehaviour monoClass) : 
	base(monoClass){
	}
	
	//We can define our own coroutine for taskflow here
	public ParticleTask(MonoBehaviour monoClass, IEnumerator coroutine) :
	base(monoClass, coroutine){
	}//end constructor

	public ParticleSystem particleSystem{
		get{
			return m_particleSystem;
		}
		set{
			m_particleSystem = value;
		}
	}

	//This is not a real task since there is no way to know
	//when the animations are done, so it will always just count
	//the time after it was supposed to actually end.
	private IEnumerator taskFlow(){
		// Duration is read before looping is switched off, and the wait sums scaled deltaTime. A
		// 2-second system at 60 fps therefore ends after about 120 frames, while particles still
		// alive may keep drawing afterwards.
		float duration 	= m_particleSystem.duration;

		m_particleSystem.loop = false;
		m_particleSystem.Play();
		if(m_particleSystem.transform.parent != null){
			//Play any animations we have as well.
			foreach(Animation a in m_particleSystem.transform.parent.GetComponentsInChildren<Animation>(true)){
				a.playAutomatically = false;
				a.Reset();
				a.Play();
			}
		}

		float time = 0;

		while(time < duration){
			time += Time.deltaTime;
			yield return null;
		}
	}

	public override void Pause(){
		// The isPaused checks keep Pause and UnPause from acting twice on a system already in that
		// state.
		if(m_particleSystem != null && !m_particleSystem.isPaused){
			m_particleSystem.Pause();
		}

		base.Pause();
	}

	public override void UnPause(){
		if(m_particleSystem != null && m_particleSystem.isPaused)
			m_particleSystem.Play();

		base.UnPause();
	}
}
