/*
 * Cycles a UI Text through a list of words, moving to the next entry each time the frame-time
 * timer reaches timeTilChange seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CanvasAnimation : MonoBehaviour 
{

	public Text CanvasText;
	public List<string> Words = new List<string>();
	public float timeTilChange = 0.5f;

	private int wordPosition;
	private float timer;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		timer += Time.deltaTime;
		if (timer >= timeTilChange) 
		{
			// Resetting to zero rather than subtracting drops any overshoot, so each word stays up
			// for at least timeTilChange.
			timer = 0;
			changeWords ();
		}

	}

	void changeWords()
	{
		// The index wraps to 0 after the last word. Because wordPosition starts at 0 and the first
		// change moves it to 1, three words are shown in the order 1, 2, 0, 1.
		if (wordPosition + 1 < Words.Count) 
		{
			wordPosition += 1;
		}else{
			wordPosition = 0;
		}
		CanvasText.text = Words [wordPosition];
	}
}
