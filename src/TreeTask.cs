/*
 * Chains tasks into a trunk of nodes, each of which may carry one branch task that runs alongside
 * it. TreeNodeTask wraps a single Task and forwards every task operation to it, while holding
 * links to the next trunk node, a branch and a parent. TreeTask keeps head and tail pointers into
 * such a chain and appends nodes or whole trees. On Start it runs one coroutine that starts the
 * current node, mirrors the pause flag onto the node and its parent branches every frame, and
 * advances along nextTrunk when a node finishes. A constructor flag picks between the two stepping
 * loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObriTro;
using UnityExtensions;

//This will allow us to somewhat delegate the flow of 
//tasks to not be dependant on each other.

//Building onto the mechanism, I guess this would allow
//tasks to do something like start the next parent tree
//and the next branch tree, or none, but it doesnt actually finish
//until all the parents and branches are done.
public class TreeNodeTask : Task{
	//Pointers to top parent trunk and next branch will form a tree structure.

	//Example TreeNode structure:
	//Task0 is also a "TreeNodeTask" pointer to "Task1"

	//Task0 -> Task1 -> Task2 -> Task3
	//              |        |	
	//            Task4	  Task6
	//              |		  
	//           Task5

	//Parent
	private TreeNodeTask m_parent;
	//Trunk points to the next NodeTask.
	private TreeNodeTask m_trunk;

	//Branch is any auxillary tasks that could be running
	//in parallel, but does not need to finish
	//To create the next coroutine in the Trunk.
	private Task m_branch;

	/// <summary>
	/// The node's own work. Every overridden Task member forwards here, so the node's Running and
	/// Paused describe only this task, not its trunk or branch.
	/// </summary>
	private Task m_task;
	
	public TreeNodeTask(MonoBehaviour monoClass){
		m_task = new Task(monoClass);
		m_trunk = null;
		m_branch = null;
		m_parent = null;
	}
	
	public TreeNodeTask(MonoBehaviour monoClass, IEnumerator coroutine){
		m_task = new Task(monoClass, coroutine, false);
		m_trunk = null;
		m_branch = null;
		m_parent = null;
	}

	/// <summary>
	/// The given task is held by reference, so pausing or killing through the node acts on the
	/// caller's instance.
	/// </summary>
	public TreeNodeTask(Task task){
		m_task 		= task;
		m_trunk 	= null;
		m_branch 	= null;
		m_parent 	= null;
	}

	#region Overridden Methods and Properties
	//Basics of a task, and basice overriden fns of the task class.
	public override Coroutine UntilDone{
		get{ return m_task.UntilDone; }
	}
	
	public override IEnumerator coroutine{ 
		get{ return m_task.coroutine; }
		set{ m_task.coroutine = value; }
	}
	
	public override MonoBehaviour monoClass{
		get{ return m_task.monoClass; }
		set{ m_task.monoClass = value; }
	}
	
	public override bool Running{
		get{ return m_task.Running; }
	}
	
	public override bool Paused{
		get{ return m_task.Paused; }
	}

	//Parent Node properteis and member functions.
	public TreeNodeTask nextTrunk{
		get{ return m_trunk; }
		set{ m_trunk = value; }
	}

	public Task nextBranches{
		get{ return m_branch; }
		set{ m_branch = value; }
	}

	//Represents the higher level Node of this node.
	public TreeNodeTask parent{
		get{ return m_parent; }
		set{ m_parent = value; }
	}

	//The intended task of the node by the user.
	//If the user assigns parent nodes and branches, but 
	//still has their own "main task" that they want to finish
	//before anything else, set it here.
	public Task trunk{
		get{ return m_task; }
		set{ m_task = value; }
	}

	//Start the node.
	public override void Start(){
		m_task.Start();
	}

	/// <summary>
	/// Waits on the node's own task only; the trunk and branch links are never checked.
	/// </summary>
	public override IEnumerator StillRunning(){
		while(m_task.Running){
			yield return null;
		}
	}

	public override void Pause(){
		m_task.Pause();
	}

	public override void UnPause(){
		m_task.UnPause();
	}

	//Kill this task.
	//This does not affect the children tasks like branches or parents.
	//For now I'm not going to let this function do that.
	//To extend, could use a "TreeMonitor" class to help handle something like this,
	//or build into a separate class.
	public override void Kill(){
		m_task.Kill();
	}

	//Kill task after the given delay in seconds.
	public override void Kill(float delayInSeconds){
		m_task.Kill(delayInSeconds);
	}
	#endregion overriden methods and properties.

	#region Tree Specific Memember Functions	
	//Just set the parent property
	public void setParent(TreeNodeTask task){
		m_parent = task;
	}

	//Create a TreeNodeTask of the current task, and set
	//the parent task to the current one.
	//Keep in mind that if this is called repetitively, the parent
	//task will be overwritten, so remember the pointer to the tree.
	public void setParent(Task task){
		// Each call makes a fresh wrapper node, so two nodes given the same Task get separate
		// parent nodes around one shared task.
		TreeNodeTask parentTask = new TreeNodeTask(task);
		m_parent = parentTask;
	}
	
	public void setParent(IEnumerator coroutine){
		TreeNodeTask parentTask = new TreeNodeTask(m_monoClass, coroutine);
		m_parent = parentTask;
	}

	//Assigning the next node
	//will create a link between "this" and the next node
	//passed in as the param.
	public void setNextTrunk(TreeNodeTask task){
		m_trunk = task;
	}
	
	public void setNextTrunk(Task task){
		TreeNodeTask t = new TreeNodeTask(task);
		m_trunk = t;
	}
	
	public void setNextTrunk(IEnumerator coroutine){
		TreeNodeTask t = new TreeNodeTask(m_monoClass, coroutine);
		m_trunk = t;
	}
	
	//Assigning a branch does not wait until this task is done
	//as well as it's child nodes to finish.
	//Branch will run anytime this node is being run, and doesnt finish 
	//until the child branches are also done.
	//This way, we can do something like start two tasks in parallel without
	//blocking and also wait until these two other tasks are finished in this tree
	//before going to the next node.
	public void addNextBranch(Task task){
		// Only one branch is held, and a second call replaces the first rather than adding to it.
		m_branch = task;
	}
		
	public void addNextBranch(IEnumerator coroutine){
		m_branch = new Task(m_monoClass, coroutine, false);
	}

	//Pause the children of this node instead of
	//This node. (this is usually done from a child of this node.)
	public void pauseChildren(){
		if(m_trunk != null){
			m_trunk.Pause();
		}
		if(m_branch != null){
			m_branch.Pause();
		}
	}
	
	//Unpaused child assignments.
	public void unPauseChildren(){
		if(m_trunk != null){
			m_trunk.UnPause();
		}
		if(m_branch != null){
			m_branch.UnPause();
		}
	}

	//Start the next node in the tree, and return the pointer
	//so that the next node in the tree has a reference to itself
	//and it's branch.
	public TreeNodeTask startNextTree(){
		// The branch of this node is started together with the next trunk node on the same frame,
		// so a node's branch runs alongside its successor. The returned node becomes the caller's
		// current node and is null when this is the last node.
		if(m_branch != null){
			m_branch.Start();
		}
		if(m_trunk != null){
			m_trunk.Start();
		}

		return m_trunk;
	}

	#endregion Tree Specific Memember Functions.
}//End TreeNode Class

public class TreeTask : Task{
	/// <summary>
	/// The current node is the one being run (the head before Start), and the tip is the last
	/// appended node; both null means the tree is empty.
	/// </summary>
	private TreeNodeTask m_currentTrunk;
	private TreeNodeTask m_tipTrunk;

	//All the tasks could be all done, but this still might mean the tree is still running.
	private bool m_isTrunkRunning;

	//This is a flag that determines whether to continue wait for all branches
	//to finish, or just start the next one before waiting for that tree's trunk
	//task to finish as well.
	private bool m_runNextTrunkUntilAllBranchesFinished;

	/// <summary>
	/// The default false selects doTaskWaitUnitlTrunkFinished in Start.
	/// </summary>
	public TreeTask(MonoBehaviour monoClass, bool runNextTrunkUnitlAllBranchesFinishe = false) : base(monoClass){
		m_currentTrunk = null;
		m_tipTrunk = null;
		m_runNextTrunkUntilAllBranchesFinished = runNextTrunkUnitlAllBranchesFinishe;
	}

	public TreeNodeTask currentTrunk{
		get{ return m_currentTrunk; }
	}

	public TreeNodeTask tipTrunk{
		get{ return m_tipTrunk; }
	}

	public bool isTrunkRunning{
		get{ return m_isTrunkRunning; }
	}

	public bool isEmpty{
		get{ return m_currentTrunk == m_tipTrunk && m_tipTrunk == null; }
	}

	/// <summary>
	/// Each read starts a new coroutine that completes once the trunk flag is cleared.
	/// </summary>
	public Coroutine UntilTrunkDone{ 
		get{ return m_monoClass.StartCoroutine(trunkStillRunning()); } 
	}

	//Traverse up the tree from the tree's tip or current trunk, and pause all it's parents
	//branches.
	private void pauseAllBranches(TreeNodeTask currentTrunk){
		// Walks from the given node up through parent links and acts on each parent's branch. The
		// node's own branch is not touched, and a chain without parents does nothing; a parent
		// without a branch (as setParent(Task) makes) is passed over.
		for(TreeNodeTask t=currentTrunk;t.parent != null;t=t.parent){
			if(t.parent.nextBranches != null)
				t.parent.nextBranches.Pause();
		}	
	}
	
	//Again this is just a wrapper for 1 tree, but all
	//the branches and their children, until an end node is reached.
	//and only that tree's branches are being affected.
	//Unpause the tasks, but return if the task actually started to run.
	//This way if the task finished on the first frame that we unpaused the task,
	//we can check if the current node in the tree is actually done or not.
	private bool unPauseAllBranches(TreeNodeTask currentTrunk){
		bool isRunning = false;
		for(TreeNodeTask t=currentTrunk;t.parent != null;t=t.parent){
			if(t.parent.nextBranches == null)
				continue;
			t.parent.nextBranches.UnPause();
			// Running is read right after UnPause, so a branch that has already finished reports
			// false and does not keep the tree alive.
			if(t.parent.nextBranches.Running)
				isRunning = true;
		}

		return isRunning;
	}
	
	private void killAllBranches(TreeNodeTask currentTrunk){
		for(TreeNodeTask t=currentTrunk;t.parent != null;t=t.parent){
			if(t.parent.nextBranches != null)
				t.parent.nextBranches.Kill();
		}	
	}

	//Node is currently a child which means it has a parent.
	private bool isSiblinRunning(TreeNodeTask node){
		// Reports whether the current node's parent branch is running, and false when the current
		// node has no parent or its parent no branch.
		if(m_currentTrunk.parent != null && m_currentTrunk.parent.nextBranches != null)
			return m_currentTrunk.parent.nextBranches.Running;
		else
			return false;
	}

	//Keep the trunk(main branch) moving along
	private IEnumerator trunkStillRunning(){		
		while(m_isTrunkRunning){
			yield return null;
		}
	}

	//Keep the trunk(main branch) moving along, but is not affected by whether the 
	//child branches are done or not.
	private IEnumerator doTaskWaitUnitlTrunkFinished(){
		// An empty tree ends at once with both flags false.
		if(m_currentTrunk == null){
			m_isTrunkRunning = false;
			m_running = false;
			yield break;
		}

		// Only the first node's own task starts here; its branch starts when the tree moves past
		// it through startNextTree.
		m_currentTrunk.Start();
		// Every frame reapplies the tree's pause flag to the current node and the branches above
		// it, so Pause on the tree takes effect from the next frame.
		while(m_running){
			//If this current node task is still running and
			//not paused.
			if(m_currentTrunk.Running){
				if(m_paused){
					m_currentTrunk.Pause();
					pauseAllBranches(m_currentTrunk);
				} else {
					m_currentTrunk.UnPause();
					unPauseAllBranches(m_currentTrunk);
				}

				//This current node is done, but there might be more to go.
			} else {
				if(m_paused){
					pauseAllBranches(m_currentTrunk);
				} else {
					bool branchStillRunning = unPauseAllBranches(m_currentTrunk);

					//If this is the end of the tree, don't let this node check if the next node exists.
					//Do this because we also need to wait for the branches to still be running.
					//Otherwise we would traverse out of the tree and the loop would break.
					if(m_currentTrunk.nextTrunk != null){
						// Moving on needs only the current node to be done, and parent branches
						// may still be running.
						m_currentTrunk = m_currentTrunk.startNextTree();
					} else {
						// At the last node its own branch starts once, as startNextTree starts the
						// others, and the loop keeps going while it or any parent branch runs. If
						// the last node's parent branch needs 30 more frames, m_isTrunkRunning
						// clears at once but m_running stays true for those frames.
						if(m_isTrunkRunning)
							m_currentTrunk.startNextTree();
						m_running = branchStillRunning || (m_currentTrunk.nextBranches != null && m_currentTrunk.nextBranches.Running);
						m_isTrunkRunning = false;
					}
				}
			}

			yield return null;
		}//end while

		//Somebody told me to stop!
		if(m_wasKilled){
			// After the loop ends, a killed tree also kills the node it stopped on and every
			// parent branch above it.
			m_currentTrunk.Kill();
			killAllBranches(m_currentTrunk);
			m_isTrunkRunning = false;
			yield return null;
		}

	}//end doTaskWaitUnitlTrunkFinished

	//Keep the trunk(main branch) moving along, but is affected by whether the 
	//child branches are done or not.
	//This is a mix of all the possibilities of move.
	private IEnumerator doTaskWaitUnitlAllFinished(){
		if(m_currentTrunk == null){
			m_isTrunkRunning = false;
			m_running = false;
			yield break;
		}

		m_currentTrunk.Start();

		while(m_running){
			//If this current node task or its parent's branch is still running and
			//not paused.
			if(m_currentTrunk.Running || isSiblinRunning(m_currentTrunk)){
				if(m_paused){
					m_currentTrunk.Pause();
					if(m_currentTrunk.parent != null && m_currentTrunk.parent.nextBranches != null)
						m_currentTrunk.parent.nextBranches.Pause();
				} else {
					m_currentTrunk.UnPause();
					if(m_currentTrunk.parent != null && m_currentTrunk.parent.nextBranches != null)
						m_currentTrunk.parent.nextBranches.UnPause();
				}

				//This current node is done, but there might be more to go.
			} else {
				// While the tree is paused and this test fails, nothing advances and nothing is
				// re-paused.
				if(!m_paused){
					//If this is the end of the tree, don't let this node check if the next node exists.
					//But this can happen normally too, for some repetition.
					if(m_currentTrunk.nextTrunk != null){
						m_currentTrunk = m_currentTrunk.startNextTree();
					} else {
						// The last node is done: its own branch starts once, as startNextTree
						// starts the others, and the tree ends when that branch is done.
						if(m_isTrunkRunning)
							m_currentTrunk.startNextTree();
						m_running = m_currentTrunk.nextBranches != null && m_currentTrunk.nextBranches.Running;
						m_isTrunkRunning = false;
					}
				}
			}

			yield return null;
		}//end while

		//Somebody told me to stop!
		if(m_wasKilled){
			m_currentTrunk.Kill();
			if(m_currentTrunk.parent != null && m_currentTrunk.parent.nextBranches != null)
				m_currentTrunk.parent.nextBranches.Kill();
			m_isTrunkRunning = false;
			yield return null;
		}

	}//end doTaskWaitUnitlAllFinished

	//Like the constructor, but shouldnt take a monoclass
	public override void Start(){
		// The flags are set before the coroutine starts, because StartCoroutine runs the loop up
		// to its first yield right away and that first pass reads them.
		m_running = true;
		m_isTrunkRunning = true;
		if(m_runNextTrunkUntilAllBranchesFinished){
			m_monoClass.StartCoroutine(doTaskWaitUnitlAllFinished());
		} else {
			m_monoClass.StartCoroutine(doTaskWaitUnitlTrunkFinished());
		}
	}
	
	//Add a node to the end of the tree
	public void addNode(TreeNodeTask node){
		if(node == null)
			return;

		// Appending links the old tip's nextTrunk to the node and moves the tip. A node added
		// after Start still runs as long as the loop has not yet left the old tip.
		if(isEmpty){
			m_currentTrunk = node;
			m_tipTrunk = node;
		} else {
			m_tipTrunk.setNextTrunk(node);
			m_tipTrunk = node;
		}
	}

	//Add a task to the end of the tree
	public void addNode(IEnumerator coroutine, Task branch = null){
		if(coroutine == null)
			return;

		Task t = new Task(m_monoClass, coroutine, false);
		TreeNodeTask mTask = new TreeNodeTask(t);

		// A branch attached here is started when the tree moves past this new node.
		if(branch != null) 
			mTask.nextBranches = branch;

		if(mTask == null)
			return;

		if(isEmpty){
			m_currentTrunk = mTask;
			m_tipTrunk = mTask;
		} else {
			m_tipTrunk.setNextTrunk(mTask);
			m_tipTrunk = mTask;
		}
	}

	//Add a tree's node to the end of the tree	
	public void addTree(TreeTask tree){
		// The other tree's nodes are linked in rather than copied, so both trees then share them.
		// Appending [D,E] to [A,B,C] sets C.nextTrunk to D and the tip to E. The link starts at
		// the other tree's current node, which is its head only if that tree has not advanced.
		if(tree == null || tree.isEmpty)
			return;

		if(isEmpty){
			m_currentTrunk = tree.currentTrunk;
			m_tipTrunk = tree.tipTrunk;
		} else {
			m_tipTrunk.setNextTrunk(tree.currentTrunk);	
			m_tipTrunk = tree.tipTrunk;
		}
	}
}//End TreeMonitor
