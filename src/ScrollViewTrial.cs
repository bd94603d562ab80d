/*
 * Draws an immediate-mode GUI scroll view over the centre 60% of the screen. Its content area is
 * half a screen wide and one screen width tall, filled with four rows of five buttons, each at
 * least a fifth of the screen wide and a quarter high.
 */
using UnityEngine;

public class ScrollViewTrial : MonoBehaviour {
    Vector2 scrollposition = new Vector2();
    float hscrollbarval = 0f;
    public string[] selStrings = { "radio1", "radio2", "radio3", "radio4" };
    Vector2 buttonpos;
    public int number = 0;
    int ypos = 0;
    int xpos = 0;
    public int selGridInt = 0;
	// Use this for initialization
	void Start () {
        ypos = 0;
        xpos = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        // BeginScrollView returns the updated offset, and storing it back keeps the scroll
        // position between frames.
        scrollposition = GUI.BeginScrollView(new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f), scrollposition, new Rect(0f, 0f, Screen.width * 0.5f, Screen.width));
        Debug.Log(scrollposition);
        for (int i = 0; i < 4; i++)
        {
            GUILayout.BeginHorizontal();
            for (int j = 0; j < 5; j++)
            {
                GUILayout.BeginVertical();
                GUILayout.Button("A", GUILayout.MinWidth(Screen.width * 0.2f), GUILayout.MinHeight(Screen.height / 4));
                GUILayout.EndVertical();
            }
            GUILayout.EndHorizontal();
        }

        GUI.EndScrollView();
    }
}
