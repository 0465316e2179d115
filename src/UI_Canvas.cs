/*
 * Holds the scene's UI roots and hands out the one that new UI should go under: the world-space
 * root when the static worldSpace flag is set, otherwise the screen-space root. Button prompts are
 * instantiated there and take the given transform as a child. Both toggles switch this object's
 * layer between "UI" and "Ignore Raycast". They keep separate flags, so whichever toggle runs last
 * decides the layer.
 */
using UnityEngine;


public class UI_Canvas : MonoBehaviour
{
    public static UI_Canvas instance;
    public static bool worldSpace = false;

    public Transform gameUiRoot;
    public Transform gameUiRootScreenSpace;
    public GameObject buttonPromptCanvasPrefab;

    private bool show = true;
    public static bool debugHide = false;

    static bool hiding;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public Transform GetCanvas()
    {
        if(worldSpace)
        {
            return gameUiRoot;
        }
        return gameUiRootScreenSpace;
    }

    public GameObject AddButtonPrompt(Transform b)
    {
        GameObject prompt = Instantiate(buttonPromptCanvasPrefab, GetCanvas());
        // Moves the caller's transform under the new prompt, which then owns it in the hierarchy.
        b.SetParent(prompt.transform);

        return prompt;
    }

    public void ToggleShowUI()
    {
        show = !show;

        if (show)
        {
            gameObject.layer = LayerMask.NameToLayer("UI");
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }

    public void ToggleShowUIDebug()
    {
        // This static flag is shared by every instance and can be read through IsUIHiddenDebug.
        debugHide = !debugHide;

        if(!debugHide)
        {
            gameObject.layer = LayerMask.NameToLayer("UI");
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }

    public static bool IsUIHiddenDebug()
    {
        return debugHide;
    }

}
