/*
 * Runs a scripted visual-novel chapter: an XML file from Resources is deserialized into a list of
 * items, which handleVNActions executes one at a time as NextCommandReceived advances.
 * m_currentState gates input: IDLE runs the next item, TRANSITION finishes the running sentence or
 * wait, and other states ignore input. TransitionTaskCompleted is shared by sentence, fade and
 * wait completions; it returns the manager to IDLE or frees the old chapter and loads the next.
 * Conditions push their results onto a stack and skip unmatched branches by moving
 * m_currentStageIndex, while ToDict and FromDict save and restore position, conditions, the open
 * question and the backlog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using ObriTro;

public class VNManager : MonoBehaviour
{
	/// <summary>
	/// Replaced wholesale by each loadStage, so FromDict's write to its Chapter only chooses which
	/// file to load.
	/// </summary>
	private VNStageData m_currentStageData;
	[SerializeField] private VNManagerState m_currentState;
	[SerializeField] private VNManagerInputMode m_currentInputMode;
	[SerializeField] private VNUIManager m_uiManager;
	[SerializeField] private VNActions m_currentAction;
	/// <summary>
	/// One entry per open condition block, holding whether its test passed; the top is the
	/// innermost block, read by else and popped by conditionend.
	/// </summary>
	private Stack<bool> conditionLevels;

	/// <summary>
	/// Seconds between automatic advances in auto mode; skip mode uses 0.1 instead.
	/// </summary>
	private float m_AutoNextTime = 1.2f;
	private VNSkipModeCache m_skipModeCache;
	private VNQuestionCache m_questionCache;

	/// <summary>
	/// Chapter number loaded on entering STARTING_CHAPTER; set by Init, by gotochapter or from the
	/// loaded file's NextChapter, with 0 meaning there is no further chapter.
	/// </summary>
	private int m_nextStageValue;
	/// <summary>
	/// Index of the next item to execute: handleVNActions increments it after each item, so while
	/// an item runs it already points one past that item. freePreviousChapterAssets resets it to 0.
	/// </summary>
	private int m_currentStageIndex;

	/// <summary>
	/// Kept so the exact enumerator started for auto or skip mode can be passed to StopCoroutine on
	/// return to normal mode.
	/// </summary>
	private IEnumerator m_AutoModeCoroutine;
	private bool AutoModeSwitch;

	/// <summary>
	/// Backlog of spoken lines keyed by item index as a string; cleared on questions and chapter
	/// changes.
	/// </summary>
	public Dictionary<string, string> m_dialogDict;

	private enum VNManagerState{
		IDLE,
		TRANSITION,
		FORCE_TRANSITION,
		CHANGING_CHAPTER,
		STARTING_CHAPTER
	}

	/// <summary>
	/// Member order must match the numeric id of each XML item, because handleVNActions casts id
	/// straight to this enum; reordering changes which command every script id runs.
	/// </summary>
	private enum VNActions{
		name,
		say,
		charadd,
		question,
		choice,
		condition,
		@else,
		conditionend,
		gotochapter,
		charmove,
		chardel,
		bgchange,
		fadeout,
		fadein,
		wait,
		playsound,
		changebgm,
		playsoundloop,
		stopsoundloop,
		charscale,
		charemote,
		portraitchange
	}

	private enum VNManagerInputMode{
		NORMAL_MODE,
		SKIP_MODE,
		AUTO_MODE
	}

	/// <summary>
	/// Re-entering the current state does nothing, so STARTING_CHAPTER loads a stage only on entry.
	/// Only STARTING_CHAPTER has side effects: it loads the chapter in m_nextStageValue and fades
	/// the screen back in. With 0 it only logs, leaving the manager in STARTING_CHAPTER, where
	/// NextCommandReceived runs no item.
	/// </summary>
	private void changeState(VNManagerState state){

		if (m_currentState == state)
			return;

		switch (state)
		{
		case VNManagerState.STARTING_CHAPTER:
			if(m_nextStageValue != 0){
				loadStage(m_nextStageValue);
				Service.Get<PopupService> ().FadeOut (0.5f);
			}else{
				Debug.Log ("The End");
			}
			break;
		}

		m_currentState = state;
	}

	/// <summary>
	/// Re-entering the current mode does nothing. SKIP_MODE silences BGM and loops before starting
	/// the repeating advance; NORMAL_MODE stops it and clears the auto toggle, so the next AutoMode
	/// call turns auto on again.
	/// </summary>
	private void changeInputMode(VNManagerInputMode mode){

		if (m_currentInputMode == mode)
			return;

		switch (mode)
		{
		case VNManagerInputMode.SKIP_MODE:
			Service.Get<SoundService> ().stopBGM ();
			Service.Get<SoundService> ().stopLoopingSound ();
			m_AutoModeCoroutine = AutoNextMode (0.1f);
			StartCoroutine (m_AutoModeCoroutine);
			break;
		case VNManagerInputMode.AUTO_MODE:
			m_AutoModeCoroutine = AutoNextMode(m_AutoNextTime);
			StartCoroutine (m_AutoModeCoroutine);
			break;
		case VNManagerInputMode.NORMAL_MODE:
			StopCoroutine (m_AutoModeCoroutine);
			AutoModeSwitch = false;
			break;
		}

		m_currentInputMode = mode;
	}

	private void loadStage(int stage){
		// Stage n is read from Resources at "XMLFiles/n"; e.g. stage 3 loads XMLFiles/3.
		LoadStageDataIntoMemory ("XMLFiles/" + stage);
	}

	/// <summary>
	/// Also records the file's NextChapter, which is where running past the last item leads.
	/// </summary>
	private void LoadStageDataIntoMemory(string fileName){
		XmlSerializer serializer = new XmlSerializer (typeof(VNStageData));
		TextAsset load = (TextAsset)Resources.Load (fileName);

		StringReader read = new StringReader (load.text);
		m_currentStageData = 
			(VNStageData)serializer.Deserialize (read);

		m_nextStageValue = m_currentStageData.NextChapter;
	}

	/// <summary>
	/// The caches and stack must exist before changeState loads the stage. Since the state is then
	/// STARTING_CHAPTER, the trailing NextCommandReceived runs no item; execution begins once a
	/// transition completion sets IDLE.
	/// </summary>
	public void Init(int stageNumber){
		m_skipModeCache = new VNSkipModeCache ();
		m_questionCache = new VNQuestionCache ();
		conditionLevels = new Stack<bool>();
		m_dialogDict = new Dictionary<string, string> ();
		m_nextStageValue = stageNumber;
		changeState (VNManagerState.STARTING_CHAPTER);
		NextCommandReceived ();
	}


	void Awake(){
	}

	/// <summary>
	/// Subscribes to static events; OnDisable removes the same handlers so a disabled manager stops
	/// reacting. A finished question advances directly instead of completing a transition.
	/// </summary>
	void OnEnable(){
		VNUIManager.FinishSentenceAction += TransitionTaskCompleted;
		TweenFade.finishAction += TransitionTaskCompleted;
		QuestionTrial.finishAction += AutoNext;
	}

	void OnDisable(){
		VNUIManager.FinishSentenceAction -= TransitionTaskCompleted;
		TweenFade.finishAction -= TransitionTaskCompleted;
		QuestionTrial.finishAction -= AutoNext;
	}

	// Use this for initialization
	void Start ()
	{
		// Chapter 1 is always loaded first; when a save is being loaded, LoadGame then hands over
		// to the UI manager on a later frame.
		Init(1);
		if (GameUtility.GetGamePlayer ().isLoadGame) {
			StartCoroutine(LoadGame ());
		}
	}

	/// <summary>
	/// Every advance lands here: clicks, auto or skip ticks, answered questions, timed delays and
	/// autoNext chains. The end-of-list check runs before the state check, so once past the last
	/// item any call starts the change to m_nextStageValue.
	/// </summary>
	public void NextCommandReceived(){

		//automatically cancel out all delays
		StopCoroutine ("TimedAutoNext");

		if (m_currentStageIndex > m_currentStageData.items.Length - 1) {
			changeState (VNManagerState.CHANGING_CHAPTER);
			Service.Get<PopupService> ().FadeIn (0.5f);
			return;
		}

		VNItem currentItem = m_currentStageData.items [m_currentStageIndex];

		D.Log ("ID: " + currentItem.id + ". Line Number: " + m_currentStageIndex + ". Value: " + currentItem.Value);
	
		switch (m_currentState) {
		case VNManagerState.IDLE:
			//this means that we just finished a transition, thus this call is designed to move 
			//onto the next command but with a new sentence.
			handleVNActions (currentItem);
			// In skip mode the item just started is completed at once, so a say shows its full
			// text and a wait ends immediately.
			if (m_currentInputMode == VNManagerInputMode.SKIP_MODE)
				handleTransitionSkip ();
			break;
		// A click during a transition completes it rather than starting the next item;
		// FORCE_TRANSITION and the chapter states fall through and ignore input.
		case VNManagerState.TRANSITION:
			//if statement currently only contains "say" but in the future we can adjust this to have
			//more variable types which will cause a transition.
			handleTransitionSkip();
			break;
		}

	}

	/// <summary>
	/// Because m_currentStageIndex was already incremented, the running say is items[index - 1].
	/// Skipping a wait stops its coroutine and runs the same completion a timed-out wait would,
	/// which also auto-advances.
	/// </summary>
	private void handleTransitionSkip(){

		if (m_currentState != VNManagerState.TRANSITION)
			return;

		switch (m_currentAction) {
		case VNActions.say:
			m_uiManager.FinishText (m_currentStageData.items [m_currentStageIndex - 1].Value);
			break;
		case VNActions.wait:
			StopCoroutine ("waitFunction");
			waitFinished ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Runs one item, then advances the index. Items that need no user action set autoNext and
	/// recurse into NextCommandReceived, so a run of name, condition, emote and similar items
	/// executes in one call chain until an item that waits.
	/// </summary>
	private void handleVNActions(VNItem currentItem){
		
		bool autoNext = false;
		bool timedAutoNext = false;
		float delayTime = 0;

		m_currentAction = (VNActions)currentItem.id;

		// Move On To The Next Action
		if (currentItem.autonext != 0) {
			Debug.Log (currentItem.autonext);
			// A nonzero autonext schedules an advance that many seconds later; e.g. autonext 2
			// starts TimedAutoNext(2). It starts after any autoNext recursion, so that recursion's
			// StopCoroutine cannot cancel it, but the next advance will.
			timedAutoNext = true;
			delayTime = currentItem.autonext;
		}

		switch (m_currentAction) {
		case VNActions.name:
			m_uiManager.ChangeName (currentItem.Value);
			autoNext = true;
			break;
		case VNActions.say:
			// "None" marks narration stored without a speaker; otherwise name "Guard" with value
			// "Halt" is stored as "Guard : Halt".
			if (currentItem.name == "None") {
				m_dialogDict.Add (m_currentStageIndex.ToString (), currentItem.Value);
			} else {
				m_dialogDict.Add (m_currentStageIndex.ToString (), currentItem.name + " : " + currentItem.Value);
			}
			// The state is set before the sentence starts so a click during typing finishes it;
			// the UI's FinishSentenceAction then returns to IDLE.
			changeState(VNManagerState.TRANSITION);
			m_uiManager.StartSentence (currentItem.Value,currentItem.name);
			break;
		case VNActions.charadd:
			m_uiManager.InstantiateSprite (currentItem.pos,currentItem.size,currentItem.Value);
			break;	
		case VNActions.question:
			// Delete Back Log Dialogs Once Question POPUP Is Envoked
			m_dialogDict.Clear ();
			// Auto and skip are forced off so the question waits for an answer.
			// parseQuestionChoices also moves the index past the choice items that follow.
			changeInputMode (VNManagerInputMode.NORMAL_MODE);
			Service.Get<PopupService> ().QuestionPopup (parseQuestionChoices (),currentItem.Value);
			m_questionCache.questionPosted (currentItem);
			break;
		case VNActions.condition:
			// A false test makes handleConditionSkip leave the index just before the matching else
			// or conditionend, so the increment below lands on it and autoNext executes it.
			handleCondition (currentItem.Value);
			autoNext = true;
			break;
		case VNActions.@else:
			if (conditionLevels.Count == 0)
				D.Error ("ERROR HIT ELSE BEFORE HAVING CONDITION");
			// Reaching else with a true top means the true branch just ran, so the else branch is
			// skipped up to its conditionend.
			if (conditionLevels.Peek ())
				handleConditionSkip ();
			autoNext = true;
			break;
		case VNActions.conditionend:
			if (conditionLevels.Count == 0)
				D.Error ("ERROR HIT END BEFORE HAVING CONDITION");
			
			autoNext = true;
			conditionLevels.Pop ();
			break;

		case VNActions.gotochapter:
			// The state changes first, so the next TransitionTaskCompleted frees this chapter and
			// starts the one in m_nextStageValue.
			changeState (VNManagerState.CHANGING_CHAPTER);
			m_nextStageValue = int.Parse (currentItem.Value);
			Service.Get<PopupService> ().FadeIn (0.5f);
			break;
		case VNActions.charmove:
			m_uiManager.CharMove (currentItem.Value, currentItem.speed,currentItem.pos);
			break;
		case VNActions.chardel:
			m_uiManager.DestroySprite (currentItem.Value);
			break;
		case VNActions.bgchange:
			m_uiManager.BGChange (currentItem.Value);
			break;
		case VNActions.fadeout:
			Service.Get<PopupService> ().FadeOut (currentItem.speed);
			break;
		case VNActions.fadein:
			Service.Get<PopupService> ().FadeIn (currentItem.speed);
			break;
		case VNActions.wait:
			
			// variable1 decides whether input may cut the wait short: 0 lets a click end it
			// through handleTransitionSkip, and any other number blocks input until the timer
			// ends.
			if (int.Parse (currentItem.variable1) == 0) {
				//User will be able to click while the timer is occuring.
				changeState (VNManagerState.TRANSITION);
			} else {
				//User input is locked and the transition has to end for the wait function to end.
				changeState (VNManagerState.FORCE_TRANSITION);
			}

			// Started by name so handleTransitionSkip can stop it with
			// StopCoroutine("waitFunction"); Value is the duration in seconds.
			StartCoroutine ("waitFunction", float.Parse (currentItem.Value));
			break;
		case VNActions.playsound:
			// In skip mode sounds are not played, but the BGM and loop changes below are still
			// recorded in the skip cache.
			if(m_currentInputMode != VNManagerInputMode.SKIP_MODE)
				Service.Get<SoundService>().PlayOneShot(currentItem.Value,1f,1f,128);

			break;
		case VNActions.changebgm:
			if (m_currentInputMode != VNManagerInputMode.SKIP_MODE)
				Service.Get<SoundService> ().playBGM (currentItem.Value,1f,1f,128);

			m_skipModeCache.changeBGM (currentItem);
			break;
		case VNActions.playsoundloop:
			if (m_currentInputMode != VNManagerInputMode.SKIP_MODE)
				Service.Get<SoundService> ().playLoopingSound (currentItem.Value,1f,1f,128);
			m_skipModeCache.addLoopingSound (currentItem);
			break;
		case VNActions.stopsoundloop:
			if (m_currentInputMode != VNManagerInputMode.SKIP_MODE)
				Service.Get<SoundService> ().stopLoopingSound ();
			m_skipModeCache.removeLoopingSound ();
			break;
		case VNActions.charscale:
			m_uiManager.CharScale (currentItem.Value,currentItem.size, currentItem.speed);
			break;
		case VNActions.charemote:
			m_uiManager.CharEmote (currentItem.name, currentItem.Value);
			autoNext = true;
			break;
		case VNActions.portraitchange:
			m_uiManager.PortraitChange (currentItem.name, currentItem.Value);
			autoNext = true;
			break;
		}	


		// Also runs after question parsing or a condition skip has moved the index.
		m_currentStageIndex++;

		if(autoNext)
			NextCommandReceived ();

		if (timedAutoNext) {
			StartCoroutine ("TimedAutoNext",delayTime);
		}
	}

	/// <summary>
	/// Adapter with the event's params signature for QuestionTrial.finishAction.
	/// </summary>
	private void AutoNext(params object[] param){
		NextCommandReceived ();
	}

	/// <summary>
	/// Never ends by itself; it stops only through m_AutoModeCoroutine in changeInputMode. Each
	/// tick acts like a click, so during a say it first finishes the text, and a later tick moves
	/// on once the sentence reports finished.
	/// </summary>
	public IEnumerator AutoNextMode(float time){

		while (true) {
			yield return new WaitForSeconds (time);
			NextCommandReceived ();
		}

	}

	/// <summary>
	/// Started by name so NextCommandReceived's StopCoroutine("TimedAutoNext") can cancel a pending
	/// delay when something else advances first.
	/// </summary>
	private IEnumerator TimedAutoNext(float time){
		yield return new WaitForSeconds (time);
		Debug.Log ("delay time is " + time);
		NextCommandReceived ();
	}

	//Callback function to catch transitionDone Event
	public void TransitionTaskCompleted(params object[] param){
		// Callers pass true as the first argument to request an immediate advance; a missing or
		// non-bool argument is caught and treated as false.
		bool autoNext = false;
		try{
			autoNext = (bool)param [0];
		}catch{}

		// Only the chapter-change state turns a completion into freeing the old chapter and
		// loading the next.
		if (m_currentState == VNManagerState.CHANGING_CHAPTER) {
			freePreviousChapterAssets ();
			changeState (VNManagerState.STARTING_CHAPTER);
		} else {
			changeState(VNManagerState.IDLE);
		}


		if(autoNext)
			NextCommandReceived ();
	}

	/// <summary>
	/// Consumes the run of choice items directly after a question. Each choice Value is split on
	/// '_': the first part is the key and the rest its list, e.g. "A_x_y" becomes A → [x, y]. On
	/// return the index sits on the last choice, so handleVNActions' increment lands on the first
	/// item after the choices; the result is also cached for saving.
	/// </summary>
	private Dictionary<string,List<string>> parseQuestionChoices(){
		int old_stage_index = m_currentStageIndex;
		Dictionary<string,List<string>> result_dict = new Dictionary<string, List<string>> ();
	
		m_currentStageIndex++;
		while (true) {

			if (m_currentStageIndex >= m_currentStageData.items.Length)
				break;

			//if our next command is not a choice, we just finished parsing our question choices.
			if (m_currentStageData.items [m_currentStageIndex].id != (int)VNActions.choice)
				break;

			//break apart every condition in the condition string.
			List<string> dependencies = new List<string>( m_currentStageData.items [m_currentStageIndex].Value.Split ('_') );
			//get the first condition because we don't want to store it's dependecies but the actual condition.
			string keyCondition = dependencies[0];
			//remove the condition because we're storing just the dependencies.
			dependencies.RemoveAt (0);

			result_dict.Add (keyCondition,dependencies);
			m_currentStageIndex++;
		}


		//Decrement 1 more because the while loop increments 1 too much
		m_currentStageIndex--;

		m_questionCache.questionOptions(result_dict);

		return result_dict; 


	}


	// Wait X Amount of Seconds If Needed
	private IEnumerator waitFunction(float seconds){
		yield return new WaitForSeconds (seconds);
		waitFinished();
	}

	private void waitFinished () {
		TransitionTaskCompleted (new object[]{ true });
	}

	/// <summary>
	/// The result is pushed before it is checked, so a false block still has an entry for its else
	/// and conditionend to read and pop.
	/// </summary>
	private void handleCondition(string conditionString){

		conditionLevels.Push( GameUtility.parseAndCheckCondition (conditionString) );

		bool check = conditionLevels.Peek ();
		Debug.Log (check + " " + conditionLevels.Count);

		if (!check)
			handleConditionSkip ();
	}

	/// <summary>
	/// Clears sprites, text and backlog and rewinds the index to 0 before the next stage loads.
	/// </summary>
	private void freePreviousChapterAssets(){

		m_uiManager.DestroyAllSprite ();
		m_uiManager.EmptyText ();
		m_dialogDict.Clear ();
		m_currentStageIndex = 0;

	}

	/// <summary>
	/// Walks forward to the else or conditionend closing the current block, passing over those of
	/// nested blocks: strayConditions counts nested conditions entered while skipping, and each
	/// nested conditionend pops one. E.g. condition(false), condition, say, conditionend, else
	/// stops at the else. It backs up one item so the caller's increment lands on that closer;
	/// reaching the end of the list returns with the index past the end.
	/// </summary>
	private void handleConditionSkip(){
		//used to continue skipping when we hit condition.end while still
		//inside of if statement.
		Stack<bool> strayConditions = new Stack<bool>();

		//note we use a while(true) loop because we don't know how many items
		//we'll need to skip in our if statement.
		while (true) {

			m_currentStageIndex++;
			Debug.Log (m_currentStageIndex);
			//if we reach the end of our command list, we're done.
			if (m_currentStageIndex >= m_currentStageData.items.Length)
				return;

			VNItem nextItem = m_currentStageData.items [m_currentStageIndex];

			if(nextItem.id == (int)VNActions.condition)		
				strayConditions.Push (true);
			else if (nextItem.id == (int)VNActions.@else) {
				//if we reach an else and our stack is empty, then we just skipped everything.
				if (strayConditions.Count == 0) {
					m_currentStageIndex--;
					break;
				}
			}else if(nextItem.id == (int)VNActions.conditionend){
				//if we reach an endif and our stack is empty, then we just skipped everything.
				if (strayConditions.Count == 0) {
					m_currentStageIndex--;
					break;
				}
				strayConditions.Pop ();
			}	

		} //end while

	}



	// Toggles Auto Mode
	public void AutoMode(){
		// Ignored during a question or skip mode; otherwise it flips between auto and normal.
		if(m_currentAction != VNActions.question && m_currentInputMode != VNManagerInputMode.SKIP_MODE){
			AutoModeSwitch = !AutoModeSwitch;
			if (AutoModeSwitch) {
				changeInputMode (VNManagerInputMode.AUTO_MODE);
			} else {
				changeInputMode (VNManagerInputMode.NORMAL_MODE);
			}
		}
	}

	public void SkipMode(){
		// Blocked during questions and auto mode; in this class, skip mode is switched off only by
		// a question item forcing normal mode.
		if (m_currentAction != VNActions.question && m_currentInputMode != VNManagerInputMode.AUTO_MODE) {
			changeInputMode (VNManagerInputMode.SKIP_MODE);
		}
	}


	//~~~~~~~~~~~SAVE AND LOAD FUNCTIONS~~~~~~~~~~~//
	public Dictionary <string, object> ToDict(){
		// Snapshot for SaveGame; FromDict reads the same keys back, and the state is stored as its
		// int value.
		Dictionary <string, object> info = new Dictionary<string, object>();
		info.Add("conditionLevels", conditionLevelsDict ());
		info.Add("XMLDict", XMLDict ());
		info.Add ("QuestionPopUp", QuestionPopUpDict ());
		int state = (int)m_currentState;
		info.Add ("CurrentState", state);
		info.Add ("Backlog", Backlog ());

		return info;
	}

	/// <summary>
	/// Stack.ToArray lists the top first, so CL0 is the innermost block; e.g. bottom-to-top [true,
	/// false] saves CL0=false and CL1=true.
	/// </summary>
	private Dictionary<string, object> conditionLevelsDict ()
	{
		Dictionary<string, object> CL = new Dictionary<string, object> ();
		if (conditionLevels.Count != 0) {
			bool[] temp = conditionLevels.ToArray ();
			for (int i = 0; i < temp.Length; i++) {
				CL.Add ("CL" + i, temp [i]);
			}
		}

		return CL;
	}

	private Dictionary<string,object> XMLDict ()
	{
		Dictionary<string, object> XML = new Dictionary<string, object> ();
		XML.Add ("Chapter", m_currentStageData.Chapter);
		// Line is the next item to run, since the index is already past the current one.
		XML.Add ("Line", m_currentStageIndex);
		int action = (int)m_currentAction;
		XML.Add ("Action", action);

		return XML;
	}

	private Dictionary<string, object> QuestionPopUpDict ()
	{
		// The popup is found by its clone name; with no popup the entry stays empty, which
		// FromDict reads as no open question.
		GameObject qPopup = GameObject.Find ("QuestionCanvas(Clone)");
		Dictionary<string, object> pm = new Dictionary<string, object> ();
		if (qPopup != null) {
			pm.Add ("Question", m_questionCache.currentQuestion.Value);
			pm.Add ("Choices", m_questionCache.convertedChoices);
		}
		return pm;
	}

	private Dictionary<string, object> Backlog ()
	{
		Dictionary<string, object> bl = new Dictionary<string, object> ();
		foreach (KeyValuePair<string,string> pair in m_dialogDict) {
			bl.Add (pair.Key, pair.Value);
		}
		return bl;
	}

	public void FromDict(DictionaryExtended info){
			// Runs after Init, reusing its stack, backlog and stage data.
			conditionLevels.Clear();
			Dictionary<string, object> CLD = new Dictionary<string, object>();
			CLD = info.Get<Dictionary<string,object>> ("conditionLevels");
			int count = CLD.Count;
			// Pushing from the highest key down to CL0 puts CL0 back on top, reversing
			// conditionLevelsDict; e.g. CL1=true, then CL0=false rebuilds bottom-to-top [true,
			// false].
			for (int i = count - 1; i >= 0; i--) {
				conditionLevels.Push((bool)CLD ["CL" + i]);
			}

			Dictionary<string, object> XMLD = new Dictionary<string, object> ();
			XMLD = info.Get<Dictionary<string,object>> ("XMLDict");
			m_currentStageData.Chapter = (int)XMLD ["Chapter"];
			// loadStage replaces m_currentStageData with the saved chapter's file and resets
			// m_nextStageValue from it; the index is restored afterwards because loading does not
			// touch it.
			loadStage (m_currentStageData.Chapter);
			m_currentStageIndex = (int)XMLD ["Line"];
			int action = (int)XMLD ["Action"];
			m_currentAction = (VNActions)action;

			Dictionary <string, object> QD = new Dictionary <string, object> ();
			QD = info.Get<Dictionary<string,object>> ("QuestionPopUp");
			if (QD.Count != 0) {
				Dictionary <string, object> qd_converted_choices = (Dictionary <string, object>)QD["Choices"];
				Dictionary<string,List<string>> questionDict = new Dictionary<string, List<string>>();
				foreach (KeyValuePair<string, object> pair in qd_converted_choices) {
					// Choice lists were saved joined with '_', so splitting restores them, e.g.
					// "x_y" → [x, y]. The popup is rebuilt and the cache refilled so a later save
					// stores it again.
					List<string> temp = ((string)pair.Value).Split ('_').ToList ();
					questionDict.Add(pair.Key, temp);
				}
				Service.Get<PopupService>().QuestionPopup(questionDict, (string)QD["Question"]);
				m_questionCache.questionOptions(questionDict);
				m_questionCache.questionPosted(new VNItem { id = (int)VNActions.question, Value = (string)QD["Question"] });
			} else {
				// Removes any popup left in the scene when the save had no question open.
				Destroy (GameObject.Find ("QuestionCanvas(Clone)"));
			}

			int state = info.Get<int> ("CurrentState");
			// Set directly rather than through changeState, so restoring STARTING_CHAPTER loads no
			// stage and starts no fade.
			m_currentState = (VNManagerState)state;
			Dictionary <string, object> BLD = new Dictionary<string, object>();
			BLD = info.Get<Dictionary<string, object>>("Backlog");
			m_dialogDict.Clear ();
			foreach (KeyValuePair<string,object> pair in BLD) {
				m_dialogDict.Add (pair.Key, (string)pair.Value);
			}


	}

	//~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~//

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Yields first so UILoad runs on a later frame than Start.
	/// </summary>
	IEnumerator LoadGame(){
		yield return new WaitForSeconds (0);
		m_uiManager.UILoad();
	}


}
