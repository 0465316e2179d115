/*
 * Drives a grid menu of collectable cells, navigated by directional events, clicks and a back
 * button. Start gathers the child buttons into grid and highlights the current index. Each move
 * changes index, calls updateIndex and plays a navigation sound. updateIndex moves the highlight
 * from the previous cell to the new one and picks the help text by whether that cell holds an
 * item. While the game is paused and this menu has control, the back button resumes play.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class UIMenuCollectables : UIMenu
{
    public UIButton[] grid;
    private int index;

    public int rowCount;
    public int columnCount;

    protected override void Start()
    {
        base.Start();

        this.grid = this.GetComponentsInChildren<UIButton>();
        this.updateIndex();
    }

    protected override void OnEnable()
    {
        this.populateContextData("ctxt_trinkets");

        base.OnEnable();

        // OnEnable runs before Start on the first activation, so the grid may not be gathered yet,
        // and this guard skips highlighting in that case.
        if (this.grid != null && this.grid.Length > 0)
        {
            this.updateIndex();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (this.HasControl() && Time.timeScale <= 0)
        {

            if (Buttons.Held("MenuBack"))
            {
                // Unpausing happens only while the inherited button-down flag is clear; releasing
                // the back button clears it.
                if (!this.IsButtonDown())
                {
                    UIMenuPauseController.instance.UnPause();
                }
            }
            else
            {
                this.SetButtonDown(false);
            }
        }
    }

    /// <summary>
    /// Wrapping assumes rows of six cells. Stepping left from the first cell of rows 0 to 3 lands
    /// on that row's last cell; for example, 12 becomes 11 and is then set to 17.
    /// </summary>
    protected override void onLeftEvent()
    {
        index--;

        if (index < 0)
        {
            index = 5;
        }
        else if (index == 5)
        {
            index = 11;
        }
        else if (index == 11)
        {
            index = 17;
        } 
        else if (index == 17)
        {
            index = 23;
        }

        this.updateIndex();
        SoundEngine.Event("MenuNavigation", this.gameObject);
    }

    /// <summary>
    /// Mirrors the left wrap. Stepping past 5, 11, 17 or the grid end lands on 0, 6, 12 or 18,
    /// which is the first cell of the same row when the grid has 24 cells.
    /// </summary>
    protected override void onRightEvent()
    {
        index++;

        if (index >= this.grid.Length)
        {
            index = 18;
        }
        else if (index == 18)
        {
            index = 12;
        }
        else if (index == 12)
        {
            index = 6;
        }
        else if (index == 6)
        {
            index = 0;
        }

        this.updateIndex();
        SoundEngine.Event("MenuNavigation", this.gameObject);
    }

    protected override void onUpEvent()
    {
        index -= this.columnCount;
        // Wraps over four rows: with columnCount 6, index 2 becomes -4 and then 20.
        if (index < 0)
        {
            index += (this.columnCount * 4);
        }

        this.updateIndex();
        SoundEngine.Event("MenuNavigation", this.gameObject);
    }

    protected override void onDownEvent()
    {
        index += this.columnCount;

        // With columnCount 6 and 24 cells, index 20 becomes 26 and then wraps back to 2.
        if (index >= this.grid.Length)
        {
            index -= (this.columnCount * 4);
        }

        this.updateIndex();
        SoundEngine.Event("MenuNavigation", this.gameObject);
    }

    private int oldIndex = -1;

    private void updateIndex()
    {
        Debug.Log("updateIndex: " + index);
        // oldIndex starts at -1, so the first call only highlights.
        if (this.oldIndex >= 0)
        {
            this.grid[this.oldIndex].DeHighlight();
        }
        this.grid[index].Highlight();
        this.oldIndex = index;

        UICollectableCell cell = this.grid[index].GetComponent<UICollectableCell>();
        if (cell)
        {
            if (cell.HasItem())
            {
                this.populateContextData("ctxt_trinkets_active");
            }
            else
            {
                this.populateContextData("ctxt_trinkets");
            }
        }
        else
        {
            this.populateContextData("ctxt_trinkets");
        }
    }

    public override void GotClicked(UIButton button)
    {
        for (int i = 0; i < this.grid.Length; i++)
        {
            if (this.grid[i] == button)
            {
                // The sound plays only when the click changes the selection; the highlight and
                // text are refreshed either way.
                if (this.index != i)
                {
                    SoundEngine.Event("MenuNavigation", this.gameObject);
                }

                this.index = i;
                this.updateIndex();
                return;
            }
        }
    }
}
