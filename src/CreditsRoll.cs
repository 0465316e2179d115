/*
 * Plays the credits: the public ShowText and HideText, called in turn, fade each screen's TMP
 * texts in and out in array order, and the last screen then scrolls upward. Start collects each
 * screen's texts and makes them transparent. Update keeps player input paused and the mesh and UI
 * hidden, and moves every screen's alpha toward its showText flag. When the index reaches the last
 * screen and its first text is fully opaque, scrolling starts after scrollDelay and, once the text
 * has passed, resumes the PlayableDirector. LoadRespawnScene returns the player to a fixed spawn,
 * unlocks the completion achievement and saves.
 */
using UnityEngine;
using UnityEngine.Playables;
using TMPro;
using Cinemachine;
using UnityEngine.UI;

public class CreditsRoll : MonoBehaviour
{
	public GameObject[] screens;
	/// <summary>
	/// textList[i] holds the TMP_Text children of screens[i]; the alpha of element 0 stands for the
	/// whole screen.
	/// </summary>
	private TMP_Text[][] textList;
	private bool[] showText;

	/// <summary>
	/// Screen targeted by ShowText and HideText; HideText advances it, so each screen is shown and
	/// hidden once, in order.
	/// </summary>
	private int index;

    public float scrollSpeed;
    private float useScrollSpeed;
	
    private Vector3 scrollPos;

    public float scrollDelay;

	private PlayableDirector timeline;

    public RectTransform scrollTextBox;

    private bool finishedScroll;

	public float fadeTime = 1.5f;

	private Color textColor = Color.white;

	void Start ()
	{
		if(PlayerGlobal.instance)
		{
			PlayerGlobal.instance.PauseInput_Cutscene();
		}
		
        textList = new TMP_Text[screens.Length][];
        showText = new bool[screens.Length];

		for (int i = 0; i < screens.Length; i++) 
		{
			textList[i] = screens[i].GetComponentsInChildren<TMP_Text>();

			setScreenAlpha(i, 0);
		}

        // Scrolling moves the last screen from its start position; only y changes later.
        scrollPos = screens[screens.Length-1].transform.position;


        UI_Control.HideUI();
		
		timeline = GetComponent<PlayableDirector>();

		PlayerGlobal.GetCamera().backgroundColor = Color.black;


		if(PlayerGlobal.instance)
			PlayerGlobal.instance.PlayAnim("Idle_Blend");

	}
	
	void Update ()
	{
		if(PlayerGlobal.instance)
		{
			PlayerGlobal.instance.PauseInput_Cutscene();
			PlayerGlobal.instance.ShowMesh(false);
		}
		UI_Control.HideUI();

        for (int i = 0; i < screens.Length; i++) 
        {
        	updateScreen(i, showText[i]);
        }

        if (IsScrollingIndex() && !finishedScroll) 
        {
        	Debug.Log ("Scroll credits TRUE");
            if (scrollDelay > 0) 
            {
                scrollDelay -= Time.deltaTime;
            }
            else 
            {
                if (Buttons.HeldAnyKey())
                {
                     // Holding any key adds four times the base step, so the scroll runs at five
                     // times speed. Steps scale by 60 and Screen.height/720: at 720 pixels high
                     // with scrollSpeed 1 the base rate is 60 units per second, and 120 at 1440.
                     scrollPos.y += scrollSpeed * 4 * Time.deltaTime * 60 * (Screen.height/720f);
                }
                scrollPos.y += scrollSpeed * Time.deltaTime * 60 * (Screen.height / 720f);

                screens[screens.Length - 1].transform.position = scrollPos;

                RectTransform rTrans = screens[screens.Length-1].GetComponent<RectTransform>();

                if(rTrans)
                {
                    Debug.Log("Scroll: " + scrollPos.y + " prefHeight: " + LayoutUtility.GetPreferredHeight(scrollTextBox) + " sizeDelta: " + rTrans.sizeDelta.y + " rtPosY: " + rTrans.position.y + " rtAposY: " + rTrans.anchoredPosition.y);

                    // Ends once anchored y exceeds the text's preferred height plus the rect's own
                    // height; finishedScroll stops further movement, so Resume runs once.
                    if(rTrans.anchoredPosition.y > LayoutUtility.GetPreferredHeight(scrollTextBox) + rTrans.sizeDelta.y)
                    {
                        Debug.Log("FIN");
                        finishedScroll = true;
                        timeline.Resume();
                    }
                }
            }
        }
        else
        {
		    Debug.Log ("Scroll credits FALSE");
        }
	}

	public void LoadRespawnScene()
	{
		LevelSpawn.currentSpawnID = "credit_spawn";
        // The spawn is set both for the next load and in the save data, so the following
        // SaveGameState keeps it.
        GameSave.GetSaveData().SetSpawnPoint("lvlConnect_Fortress_Mountaintops", "credit_spawn");
        GameSceneManager.LoadScene("lvlConnect_Fortress_Mountaintops", true);
        ScreenFade.instance.SetColor(Color.black, false);
        GameSceneManager.SetFadeInTime(4f);

        UI_Control.ShowUI();

        PlayerGlobal.instance.ShowMesh(true);

        if(UIMenuPauseController.instance)
        {
            UIMenuPauseController.instance.SetCanPause(true);
        }

		AchievementControl.UnlockAchievement("ach_game");

        GameSave.SaveGameState();
	}

	public void PlaySound(string id)
	{
		SoundEngine.Event(id, this.gameObject);
	}

	public void ShowText()
	{
		// An index past the last screen is ignored instead of throwing.
		if(index < showText.Length)
		{
			showText[index] = true;
		}
	}

	public void HideText()
	{
		if(index < showText.Length)
		{
			showText[index] = false;			
		}

		// Advances even when out of range, so later ShowText calls do nothing.
		index++;
	}

    private bool IsScrollingIndex()
    {
        // The last screen must hold at least one TMP_Text, since element 0 is read here.
        return (index == screens.Length - 1 && textList[screens.Length-1][0].color.a >= 1) ;
    }

	private void updateScreen(int screenId, bool show)
	{
		if(textList[screenId].Length > 0)
		{
			float a = textList[screenId][0].color.a;

			if(show)
			{
				// Linear fade: with fadeTime 1.5 a screen goes from 0 to 1 in 1.5 seconds, about
				// 0.011 per frame at 60 fps.
				a += Time.deltaTime/fadeTime;

				if(a > 1f)
				{
					a = 1f;
				}
			}
			else
			{
				a -= Time.deltaTime/fadeTime;

				if(a < 0f)
				{
					a = 0f;
				}
			}


			setScreenAlpha(screenId, a);
		}
	}

	private void setScreenAlpha(int screenId, float a)
	{
		if(textList[screenId].Length > 0)
		{
			for (int i = 0; i < textList[screenId].Length; i++) 
			{
				// Every text gets the shared white textColor with the new alpha, so any per-text
				// colour is replaced by white.
				textColor.a = a;
				textList[screenId][i].color = textColor;
			}
		}
	}

	public void FadeOut(float t)
	{
		if(ScreenFade.instance != null)
		{
			ScreenFade.instance.FadeOut(t, true, null);
		}
	}
}
