/*
 * Debug panel driven by gamepad or menu keys: it moves a selector over seven button columns and
 * can pick up the first active directional light to tune its shadow settings live. FixedUpdate
 * reads the stick and tapped directions and calls at most one move or press handler per tick. Each
 * move sets buttonDown, and no further move happens until the stick is back inside the ±0.2 dead
 * zone. The handlers share currColumn and index through getCurrentColumn. Once DoGetLightSource
 * finds a light, updateLightDir edits it every tick until ClearLight drops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsoleController : MonoBehaviour
{
	public GameObject selector;


	/// <summary>
	/// Columns map to currColumn 0 to 6 in getCurrentColumn; their lengths may differ, which is why
	/// sideways moves reset an out-of-range row.
	/// </summary>
	public UnityEngine.UI.Button[] column1;
	public UnityEngine.UI.Button[] column2;
	public UnityEngine.UI.Button[] column3;
	public UnityEngine.UI.Button[] column4;
	public UnityEngine.UI.Button[] column5;
	public UnityEngine.UI.Button[] column6;
	public UnityEngine.UI.Button[] column7;

	public UnityEngine.UI.Text lightText;

	/// <summary>
	/// Together these locate the highlighted button: the column number and the row within that
	/// column.
	/// </summary>
	private int currColumn;
	private int index;

	/// <summary>
	/// Set by every move handler, not by a press; it blocks new moves until cleared below.
	/// </summary>
	private bool buttonDown;

	private Light sourceLight;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	void FixedUpdate ()
	{
		Vector2 vector = Buttons.Axis(false);

		Debug.Log("Axis: " + vector + " axis3: " + Buttons.Axis3(false));



		if(!buttonDown)
		{
			if(vector.x > 0.2f || Buttons.TappedExcludeMouse("M_Right"))
			{
				onRightEvent();
			}
			else if(vector.x < -0.2f || Buttons.TappedExcludeMouse("M_Left"))
			{
				onLeftEvent();
			}
			else if(vector.y < -0.2f || Buttons.TappedExcludeMouse("M_Down"))
			{
				onDownEvent();
			}
			else if(vector.y > 0.2f || Buttons.TappedExcludeMouse("M_Up"))
			{
				onUpEvent();
			}
			else if(Buttons.Tapped("MenuOk"))
			{
				onPressEvent();
			}
		}
		else
		{
			// Only the stick is checked, so after a tapped move with the stick centred the latch
			// clears on the next tick, allowing at most one tapped move every two ticks.
			if(vector.x < 0.2f && vector.x > -0.2f && vector.y < 0.2f && vector.y > -0.2f)
			{
				buttonDown = false;
			}
		}

		updateLightDir();
	}

	/// <summary>
	/// Returns the first enabled, active directional light in FindObjectsOfType order, or null when
	/// none qualify.
	/// </summary>
	private Light getLightSource()
	{
		Light[] lightList = FindObjectsOfType<Light>();

		for (int i = 0; i < lightList.Length; i++) 
		{
			if(lightList[i] != null)
            {
                if(lightList[i].enabled && lightList[i].gameObject.activeInHierarchy)
                {
                    if(lightList[i].type == LightType.Directional)
                    {
                        return lightList[i];
                    }
                }
            }


		}

		return null;
	}

	public void DoGetLightSource()
	{
		sourceLight = getLightSource();

		if(sourceLight == null)
		{
			lightText.text = "Get Light: NULL";
		}
		else
		{
			lightText.text = "Light: " + sourceLight.name;
		}
	}

	public void ClearLight()
	{
		sourceLight = null;
	}

	private void updateLightDir()
	{
		if(sourceLight != null)
		{
            
			// Holding LockMoveAim lowers instead of raising. Right adjusts shadowBias, Up the
			// normal bias and Down the near plane, by 0.1 per fixed tick with no clamp here; e.g.
			// holding Right for 10 ticks raises shadowBias by 1.0.
			if(Buttons.Held("LockMoveAim"))
			{
				if(Buttons.Held("M_Right"))
				{
					sourceLight.shadowBias -= 0.1f;
                }
                else if(Buttons.Held("M_Up"))
                {
                    sourceLight.shadowNormalBias -= 0.1f;
                }
                else if(Buttons.Held("M_Down"))
                {
                    sourceLight.shadowNearPlane -= 0.1f;
                }
			}
			else
			{
                if(Buttons.Held("M_Right"))
                {
                    sourceLight.shadowBias += 0.1f;
                } 
                else if(Buttons.Held("M_Up"))
                {
                    sourceLight.shadowNormalBias += 0.1f;
                }
                else if(Buttons.Held("M_Down"))
                {
                    sourceLight.shadowNearPlane += 0.1f;
                }
			}
           

			lightText.text = sourceLight.name + " " + sourceLight.shadowBias + " " + sourceLight.shadowNormalBias + " " + sourceLight.shadowNearPlane;
		}
	}

	private void onPressEvent()
	{
		// The move handlers keep index inside the current column, so only a null entry is guarded.
		UnityEngine.UI.Button button = getCurrentColumn()[index];

		if(button != null)
		{
			
			button.onClick.Invoke();
		}
	}

	private void updateButton()
	{
		selector.transform.position = getCurrentColumn()[index].transform.position;
	}

	private void onUpEvent()
	{
		buttonDown = true;
		// Up from row 0 wraps to the last row, e.g. index 0 in a 4-button column becomes 3.
		index--;

		if(index < 0)
		{
			index = getCurrentColumn().Length - 1;
		}

		updateButton();
	}

	private void onDownEvent()
	{
		buttonDown = true;

		// Down past the last row wraps to row 0.
		index++;

		if(index >= getCurrentColumn().Length)
		{
			index = 0;
		}

		updateButton();
	}

	private void onRightEvent()
	{
		buttonDown = true;
		// Column 6 wraps to 0.
		currColumn++;

		if(currColumn >= 7)
		{
			currColumn = 0;
		}

		// The row is kept when the new column is long enough, otherwise it resets; e.g. row 5
		// moving into a 3-button column lands on row 0.
		if(index >= getCurrentColumn().Length)
		{
			index = 0;
		}

		updateButton();
	}

	private void onLeftEvent()
	{
		buttonDown = true;
		currColumn--;

		if(currColumn < 0)
		{
			currColumn = 6;
		}

		if(index >= getCurrentColumn().Length)
		{
			index = 0;
		}

		updateButton();
	}


	/// <summary>
	/// Any currColumn outside 0 to 6 falls back to column1.
	/// </summary>
	private ref Button[] getCurrentColumn()
	{
		

		switch(currColumn)
		{
			case 0: return ref column1;
			case 1: return ref column2;
			case 2: return ref column3;
			case 3: return ref column4;
			case 4: return ref column5;
			case 5: return ref column6;
			case 6: return ref column7;




			default: return ref column1;
		}

	}
}
