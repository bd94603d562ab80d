/*
 * Builds a Task from a list of steps, each an action plus a pause counted in frames or seconds.
 * Steps are queued with addCoroutine and become a coroutine only when Start runs. That coroutine
 * calls each action in order and waits out its delay before moving to the next step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;

//Use this to easily change calcs on the fly
public class TaskCoroutineWrapper{
	public BELRENEXAction m_action;			//The action we want to play.
	public object[] m_inputs;			//Arguments passed to the action

	public bool m_usingFrames;         //Denotes that the thing passed in use unity frames instead of
	public int m_waitFrames;			//Used to do some animations, lets the game wait X amount of frames
	public float m_waitTime;			//Real time in seconds though

	//Constructor
	public TaskCoroutineWrapper(int waitFrame, BELRENEXAction action, params object[] param){
		m_action 		= action;
		m_inputs 		= param;
		m_usingFrames 	= true;
		m_waitFrames    = waitFrame;
	}

	/// <summary>
	/// An integer literal such as 1 binds to the frame overload, so write 1f to mean one second.
	/// </summary>
	public TaskCoroutineWrapper(float waitTime, BELRENEXAction action, params object[] param){
		m_action 		= action;
		m_inputs 		= param;
		m_usingFrames   = false;
		m_waitTime      = waitTime;
	}
}

//Tasks
//Deal with temporal coroutines and then wrap them as tasks
//Without leaking corutine implementation
public class TaskWrapper : Task{
	
	List<TaskCoroutineWrapper> m_coroutineList;
	
	//Constructor
	public TaskWrapper(MonoBehaviour mono) : base(mono){
		m_coroutineList = new List<TaskCoroutineWrapper>();
	}
	
	public void addCoroutine(int waitFrames, BELRENEXAction action, params object[] param){
		TaskCoroutineWrapper wrapper = new TaskCoroutineWrapper(waitFrames, action, param);
		m_coroutineList.Add(wrapper);
	}
	
	public void addCoroutine(float waitTime, BELRENEXAction action, params object[] param){
		TaskCoroutineWrapper wrapper = new TaskCoroutineWrapper(waitTime, action, param);
		m_coroutineList.Add(wrapper);
	}
	
	public override void Start(){
		// The coroutine is built here, so steps added before Start are all included, and calling
		// Start again replays the whole list from the top.
		m_coroutine = initCoroutines();
		base.Start();
	}

	private IEnumerator initCoroutines(){
		foreach(TaskCoroutineWrapper wrapper in m_coroutineList){
			// The action runs before its own wait, so the delay separates it from the next step.
			wrapper.m_action(wrapper.m_inputs);
			if(wrapper.m_usingFrames){
				int frameCnt = wrapper.m_waitFrames;
				while(frameCnt > 0){
					frameCnt--;
					yield return null;
				}
			} else {
				float time = wrapper.m_waitTime;
				// Uses scaled deltaTime: 0.5 seconds at 60 fps waits about 30 frames, and a zero
				// or negative time skips the wait.
				while(time > 0){
					time -= Time.deltaTime;
					yield return null;
				}
			}
		}

		yield return null;
	}
}
