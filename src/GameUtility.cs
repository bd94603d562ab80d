/*
 * Collects static game helpers. It gives shortcuts to the game loader's state manager and player,
 * and splits a "name op number" condition into its parts before evaluating it. It wraps a flat
 * task list into ParallelTasks batches and decodes four escaped markup entities. Condition parsing
 * passes each character through getCharOperatorValue until the first operator appears, so that
 * function's codes decide which comparison branch runs.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;
using ObriTro;
using JsonFx.Json;
public class GameUtility{
	public static void InitializeGameServices(){
		Service.Init();
	}

	/// <summary>
	/// The cast assumes the state manager's player is a GamePlayer; any other type throws
	/// InvalidCastException.
	/// </summary>
	public static GamePlayer GetGamePlayer(){
		return (GamePlayer)GameLoader.Instance.GameStateManager.GamePlayer;
	}

	public static GameStateManager GetGameStateManager(){
		return GameLoader.Instance.GameStateManager;
	}

	/// <summary>
	/// The streaming assets folder as a URL for WWW; on Android the engine's path already is one (jar:file://).
	/// </summary>
	public static string StreamingAssetPath(){
#if UNITY_ANDROID && !UNITY_EDITOR
		return Application.streamingAssetsPath;
#else
		return "file://" + Application.streamingAssetsPath;
#endif
	}

/*=========================================================================
* Parsing Expression.
*/

	//conditionString is format like this:
	//"name>5"
	//"name=6"
	public static bool parseAndCheckCondition(string conditionString){
		string variableName = string.Empty;
		int opValue 		= -1;
		string opPoint 		= string.Empty;
		int point 			= 0;

		bool parsingName    = true;
		// Spaces are skipped everywhere, so "hp > 5" and "hp>5" parse the same. Every character
		// after the first operator lands in opPoint, including a second operator, so "a>=5" gives
		// opPoint "=5", which TryParse rejects.
		for(int i=0;i<conditionString.Length;i++){
			char currChar = conditionString[i];
			if(currChar == ' ') continue;
			if(parsingName){
				if((opValue = getCharOperatorValue(currChar)) == -1)
					variableName += currChar;
				else 
					parsingName = false;
			} else {
				opPoint += currChar;
			}
		}

		Debug.Log("name= "+variableName+" operator= "+opValue+" value= "+opPoint);
		if(variableName == string.Empty){
			D.Error("NO VARIABLE NAME IN CONDITION!", false);
			return false;
		}

		if(opValue == -1){
			D.Error("NO VALID OPERATOR FOUND!", false);
			return false;
		}

		if(!int.TryParse(opPoint, out point)){
			D.Error("OPERATOR VALUE IS INVALID NUMBER!", false);
			return false;
		}

		// The value the choices set (ParseAndSetValues); one never set reads as 0.
		Dictionary<string, object> values = GetGamePlayer().GetExtraInfo("VN", "values");
		int val = values != null && values.ContainsKey(variableName) ? Convert.ToInt32(values[variableName]) : 0;

		// Codes come from getCharOperatorValue: 0 means equality, 1 greater-than and 2 less-than.
		switch(opValue){
			case 0:
				return (val == point) ? true : false;
			case 1:
				return (val > point) ? true : false;
			case 2:
				return (val < point) ? true : false;
		}

		return false;
	}

	private static int getCharOperatorValue(char currentChar){
		int value = -1;
		if(currentChar == '>'){
			value = 1;
		} else if(currentChar == '<'){
			value = 2;
		} else if(currentChar == '='){
			value = 0;
		}

		return value;
	}

	//This is used for Task that wants to run
	//X number of tasks in a group, and the next X number
	//of the next group.
	//Useful for causing Fade-in effects.
	//Just wrap an existing Tasklist into groups with this fn.
	public static List<Task> generateParallelTaskList(MonoBehaviour mono, List<Task> taskList, int parallelTaskCnt){
		List<Task> tasks = new List<Task>();
		ParallelTasks parallelTasks = new ParallelTasks(mono);

		if(taskList == null)
			return tasks;

		// With parallelTaskCnt 3 and 7 tasks, a group closes after indices 2, 5 and 6, giving
		// batches of 3, 3 and 1. A parallelTaskCnt of zero makes the modulo throw
		// DivideByZeroException, and a null list returns an empty result.
		for(int i=0;i<taskList.Count;i++){
			Task curTask = taskList[i];
			parallelTasks.addTask(curTask);

			//Check if parallel task group is done.
			if(i%parallelTaskCnt == parallelTaskCnt - 1 || i == taskList.Count-1){
				tasks.Add(parallelTasks);
				parallelTasks = new ParallelTasks(mono);
			}
		}

		return tasks;
	}

	/// <summary>
	/// Applies a choice's values, each "name=5", "name+1" or "name-1", to the values the player keeps
	/// (extra info "VN", "values") for parseAndCheckCondition; false when one of them does not parse.
	/// </summary>
	public static bool ParseAndSetValues(List<string> value){
		GamePlayer player = GetGamePlayer();
		Dictionary<string, object> values = player.GetExtraInfo("VN", "values") ?? new Dictionary<string, object>();
		bool parsed = true;
		foreach(string entry in value){
			int at = 0, point;
			while(at < entry.Length && getCharValue(entry[at]) == -1) at++;
			if(at == 0 || at == entry.Length || !int.TryParse(entry.Substring(at + 1), out point)){
				D.Error("INVALID CHOICE VALUE: " + entry, false);
				parsed = false;
				continue;
			}
			string name = entry.Substring(0, at).Trim();
			int old = values.ContainsKey(name) ? Convert.ToInt32(values[name]) : 0;
			int op = getCharValue(entry[at]);
			values[name] = op == 1 ? point : op == 2 ? old + point : old - point;
		}
		player.SaveExtraInfo("VN", "values", values);
		return parsed;
	}

	/// <summary>
	/// Maps '=' to 1, '+' to 2 and '-' to 0, and returns -1 for any other character.
	/// </summary>
	private static int getCharValue(char currChar){
		int charValue = -1;
		if(currChar == '='){
			charValue = 1;
		} else if(currChar == '+'){
			charValue = 2;
		} else if(currChar == '-'){
			charValue = 0;
		}

		return charValue;
	}

	// Decoding html replacing escaped symbols to normal
	public static string HtmlDecode(string text){
		// "&amp;" is replaced last, so "&amp;lt;" becomes "&lt;" rather than "<" and only one
		// level of escaping is removed.
		string result = text.Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
		return result;
	}
}
