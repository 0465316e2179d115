/*
 * Keeps an on-screen log of the last lines passed to the static Print, written to a Text component
 * rebuilt every LateUpdate. Print is ignored when no instance exists or before Start has found the
 * Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour
{
	static private DebugText instance;

	private Text theText;

	private List<string> strings = new List<string>();

	private void Awake()
	{
	    instance = this;	
	}

	private void OnDestroy()
	{
		instance = null;
	}

	void Start()
	{
		theText = GetComponent<Text>();

	}

	private void LateUpdate()
	{
		theText.text = "";
		for (int i = 0; i < strings.Count; i++) 
		{
			theText.text += strings[i];
		}
	}

	public static void Print(string str)
	{
		if(instance != null)
		{
			if(instance.theText != null)
			{
				instance.strings.Add(str + "\n");

				// When a ninth line arrives the oldest is dropped, keeping eight.
				if(instance.strings.Count > 8)
				{
					instance.strings.RemoveAt(0);
				}
			}
		}


	}
}
