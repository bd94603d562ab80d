/*
 * Tracks a set of tasks so callers can pause, resume or wait on all of them together. Tasks enter
 * through addTask, or through startMonitorTask, which starts a coroutine on the stored
 * MonoBehaviour. allTasksDone starts stillRunning, which polls every frame, drops tasks found
 * finished and clears the list once nothing is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObriTro;
using UnityExtensions;

public class TaskMonitor{
	private List<Task> m_tasks;
	private MonoBehaviour m_mono;

	//If any of the tasks in the list is still running.
	private bool m_areRunning;

	public TaskMonitor(){
		m_tasks = new List<Task>();
		// Without an explicit host, coroutines run on the TaskManager service, which must be
		// registered before this constructor is called.
		m_mono = Service.Get<TaskManager>();
	}

	public TaskMonitor(MonoBehaviour mono){
		m_tasks = new List<Task>();
		m_mono	= mono;
	}

	public bool areRunning{
		get{ return m_areRunning; }
	}

	public int count{
		get{ return m_tasks.Count; }
	}

	//Only works for tasks in task monitor, not for generic coroutines.
	public Coroutine allTasksDone{
		// Each read starts a new polling coroutine, so yield the value once rather than reading it
		// repeatedly.
		get{ return m_mono.StartCoroutine(stillRunning()); }
	}

	//Pause all tasks.
	public void pause(){
		foreach(Task t in m_tasks){
			if(t != null){
				t.Pause();
			}
		}
	}

	public void unPause(){
		foreach(Task t in m_tasks){
			if(t != null){
				t.UnPause();
			}
		}
	}


	//Don't add the same task twice, or this does not
	//work properly.
	public void addTask(Task task){
		m_tasks.Add(task);
	}

	//By using these functions, you can keep track of when all the 
	//tasks are done.
	public void startMonitorTask(IEnumerator corutine){
		Task task = m_mono.StartTask(corutine);
		m_tasks.Add(task);
	}

	public void reset(){
		m_tasks.Clear();
	}

	//User should not have to call this method.
	public IEnumerator stillRunning(){
		m_areRunning = true;
		List<Task> finishedTaskList = new List<Task>();

		while(m_areRunning){
			bool anyRunning = false;
			// The scan stops at the first running task, so only finished tasks ahead of it are
			// collected on that frame; with [done, running, done], only the first is removed.
			for(int i=0;i<m_tasks.Count;i++){
				if(m_tasks[i].Running){
					anyRunning = true;
					break;
				}
				finishedTaskList.Add(m_tasks[i]);
			}

			//If any of the tasks were still running.
			//We will not call areRunning.
			m_areRunning = anyRunning; 

			//Remove finished tasks in the list.
			for(int i=0;i<finishedTaskList.Count;i++){
				m_tasks.Remove(finishedTaskList[i]);
			}

			yield return null;
		}//end while

		// One more frame passes after the loop before reset clears the list.
		yield return null;

		reset();
	}
}
