/*
 * Holds the open question item and its choices flattened to '_'-joined strings, the form VNManager
 * saves; e.g. key A with [x, y] becomes A → "x_y".
 */
using System.Collections.Generic;

public class VNQuestionCache
{
	public Dictionary <string, object> convertedChoices;
	public VNItem currentQuestion;

	public VNQuestionCache ()
	{
	}
	
	public void questionOptions(Dictionary<string, List<string>> options){
		Dictionary<string, object> temp = new Dictionary <string, object> ();
		foreach(KeyValuePair <string, List<string>> pair in options){
			string value = string.Join ("_", pair.Value.ToArray ());
			temp.Add (pair.Key, value);
		}

		convertedChoices = temp;
	}

	public void questionPosted(VNItem item){
		currentQuestion = item;
	}
}
