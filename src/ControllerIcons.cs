/*
 * Turns placeholder tokens such as BUTTON:ATTACK in UI text into TextMeshPro sprite tags that show
 * the icon for the button bound to that action on the current input device. ParseString finds each
 * token and calls actionToSprite. That gets the device family from getControllerType and the bound
 * button name from Buttons.instance. A mapper for that family (Xbox, PlayStation, Switch or
 * desktop) then turns the name into a "<sprite=N>" tag. The same index N picks different pictures
 * in different sprite assets, so a tag shows the intended icon only when the text uses the asset
 * GetSpriteAsset returns for the same family.
 */
using EZCameraShake;
using System.Security;
using TMPro;
using UnityEngine;

public class ControllerIcons : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this component, so
    /// destroying an older copy leaves a newer one registered; GetSpriteAsset returns null while it
    /// is empty.
    /// </summary>
    public static ControllerIcons instance;

    /// <summary>
    /// One sprite asset per device family; GetSpriteAsset falls back to spritesDesktop for keyboard
    /// and for any device style that maps to no family.
    /// </summary>
    public TMP_SpriteAsset spritesXbox;
    public TMP_SpriteAsset spritesPs;
    public TMP_SpriteAsset spritesSwitch;
    public TMP_SpriteAsset spritesDesktop;


    private void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Returns "" for null or empty input; otherwise each known token is replaced, every occurrence
    /// at once, by the tag actionToSprite builds for its action id, and unknown text stays as
    /// written. Example on an Xbox pad whose Attack binding is named "X": "Press BUTTON:ATTACK"
    /// becomes "Press &lt;sprite=2&gt;". When the device belongs to no family, each found token
    /// becomes "NONE".
    /// </summary>
    public static string ParseString(string str)
    {
        if(str == "" || str == null)
        {
            return "";
        }

        string result = str;

        if (result.Contains("BUTTON:ROLL"))
        {
            result = result.Replace("BUTTON:ROLL", actionToSprite("Dodge"));
        }
        if (result.Contains("BUTTON:BACK"))
        {
            result = result.Replace("BUTTON:BACK", actionToSprite("Back"));
        }
        if (result.Contains("BUTTON:CONFIRM"))
        {
            result = result.Replace("BUTTON:CONFIRM", actionToSprite("Confirm"));
        }
        if (result.Contains("BUTTON:ARROW"))
        {
            result = result.Replace("BUTTON:ARROW", actionToSprite("Arrow"));
        }
        if (result.Contains("BUTTON:ATTACK"))
        {
            result = result.Replace("BUTTON:ATTACK", actionToSprite("Attack"));
        }
        if (result.Contains("BUTTON:INTERACT"))
        {
            // Token names and looked-up ids differ: INTERACT uses "Action", LB and RB use
            // "MenuLeft" and "MenuRight", and the four WEAPON tokens use the D-pad ids.
            result = result.Replace("BUTTON:INTERACT", actionToSprite("Action"));
        }
        if (result.Contains("BUTTON:LEFTRIGHT"))
        {
            result = result.Replace("BUTTON:LEFTRIGHT", actionToSprite("lr"));
        }

        if (result.Contains("BUTTON:LEFTSTICK"))
        {
            result = result.Replace("BUTTON:LEFTSTICK", actionToSprite("leftstick"));
        }
        if (result.Contains("BUTTON:RIGHTSTICK"))
        {
            result = result.Replace("BUTTON:RIGHTSTICK", actionToSprite("rightstick"));
        }
        if (result.Contains("BUTTON:LT"))
        {
            result = result.Replace("BUTTON:LT", actionToSprite("lt"));
        }
        if (result.Contains("BUTTON:LB"))
        {
            result = result.Replace("BUTTON:LB", actionToSprite("MenuLeft"));
        }
        if (result.Contains("BUTTON:RT"))
        {
            result = result.Replace("BUTTON:RT", actionToSprite("rt"));
        }
        if (result.Contains("BUTTON:RB"))
        {
            result = result.Replace("BUTTON:RB", actionToSprite("MenuRight"));
        }
        if (result.Contains("BUTTON:WEAPON1"))
        {
            result = result.Replace("BUTTON:WEAPON1", actionToSprite("D_Up"));
        }
        if (result.Contains("BUTTON:WEAPON2"))
        {
            result = result.Replace("BUTTON:WEAPON2", actionToSprite("D_Left"));
        }
        if (result.Contains("BUTTON:WEAPON3"))
        {
            result = result.Replace("BUTTON:WEAPON3", actionToSprite("D_Right"));
        }
        if (result.Contains("BUTTON:WEAPON4"))
        {
            result = result.Replace("BUTTON:WEAPON4", actionToSprite("D_Down"));
        }

        return result;
    }

    /// <summary>
    /// Asks Buttons.instance for the name of the input bound to an action id, so every lookup here
    /// relies on that instance being set.
    /// </summary>
    static string getBinding(string id)
    {
        return Buttons.instance.GetBindingName(id);
    }

    /// <summary>
    /// Chooses which binding to read for the device family, then hands its name to that family's
    /// mapper. On keyboard, Attack, Arrow, rt, Back and Confirm read the mouse or menu bindings
    /// instead of their own id. On pads, Arrow reads "Shoot" and Back and Confirm read the menu
    /// bindings.
    /// </summary>
    static string actionToSprite(string actionId)
    {
        string controllerType = getControllerType();
        if (controllerType == "keyboard")
        {
            // Read for every action; the branches below overwrite it for the redirected ones.
            string button = getBinding(actionId);
            if (actionId == "Attack")
            {
                button = getBinding("MouseSlash");
            }
            else if (actionId == "Arrow")
            {
                button = getBinding("MouseShoot");
            }
            else if (actionId == "rt")
            {
                button = getBinding("MouseSlashHeavy");
            }
            else if (actionId == "Back")
            {
                button = getBinding("MenuBack");
            }
            else if (actionId == "Confirm")
            {
                button = getBinding("MenuOk");
            }
            else if (actionId == "lr")
            {
                 // Returns both key names as text without passing through getButtonSpriteDesktop,
                 // e.g. bindings "A" and "D" give "]A/D[".
                 return "]" + getBinding("Left") + "/" + getBinding("Right") + "[";
            }

            // Mouse buttons become sprite tags; any other key name comes back wrapped as "]name[".
            return getButtonSpriteDesktop(button);
        }
        else if (controllerType == "xbox")
        {
            string button;
            if (actionId == "Arrow")
            {
                button = getBinding("Shoot");
            }
            else if (actionId == "Back")
            {
                button = getBinding("MenuBack");
            }
            else if (actionId == "Confirm")
            {
                button = getBinding("MenuOk");
            }
            else
            {
                button = getBinding(actionId);
            }
            return getButtonSpriteXbox(button);
        }
        else if (controllerType == "ps")
        {
            string button;
            if (actionId == "Arrow")
            {
                button = getBinding("Shoot");
            }
            else if (actionId == "Back")
            {
                button = getBinding("MenuBack");
            }
            else if (actionId == "Confirm")
            {
                button = getBinding("MenuOk");
            }
            else
            {
                button = getBinding(actionId);
            }

            return getButtonSpritePS(button);
        }
        else if (controllerType == "switch")
        {
            string button;
            if (actionId == "Arrow")
            {
                button = getBinding("Shoot");
            }
            else if (actionId == "Back")
            {
                // On Switch, Back and Confirm pass the literal names "MenuBack" and "MenuOk"
                // rather than a looked-up binding; getButtonSpriteSwitch maps those names to
                // indices 0 and 1.
                button = "MenuBack";
            }
            else if (actionId == "Confirm")
            {
                button = "MenuOk";
            }
            else
            {
                button = getBinding(actionId);
            }
            Debug.Log("Getting sprite for actionID: " + actionId + " binding: " + button + " control: " + controllerType);
            return getButtonSpriteSwitch(button);
        }

        // Reached when getControllerType returned "", i.e. a device style outside the four
        // families.
        return "NONE";
    }

    /// <summary>
    /// Converts a raw button name straight to a tag for Xbox and PlayStation pads only; for
    /// keyboard, Switch or an unmapped device the name comes back unchanged.
    /// </summary>
    public static string getSpriteFromButtonName(string button)
    {
        string controllerType = getControllerType();
        if (controllerType == "xbox")
        {
            return getButtonSpriteXbox(button);
        }
        if (controllerType == "ps")
        {
            return getButtonSpritePS(button);
        }

        return button;
    }

    /// <summary>
    /// Maps generic action names to fixed indices 0 to 10; any other name is returned unchanged.
    /// </summary>
    static string getButtonSprite(string button)
    {
        if (button == "Dodge")
        {
            return "<sprite=0>";
        }
        else if (button == "Back")
        {
            return "<sprite=1>";
        }
        else if (button == "Attack")
        {
            return "<sprite=2>";
        }
        else if (button == "Action")
        {
            return "<sprite=3>";
        }
        else if (button == "leftstick")
        {
            return "<sprite=4>";
        }
        else if (button == "rightstick")
        {
            return "<sprite=5>";
        }
        else if (button == "lb")
        {
            return "<sprite=6>";
        }
        else if (button == "lt")
        {
            return "<sprite=7>";
        }
        else if (button == "rt")
        {
            return "<sprite=8>";
        }
        else if (button == "rb")
        {
            return "<sprite=9>";
        }
        else if (button == "lr")
        {
            return "<sprite=10>";
        }
        return button;
    }


    /// <summary>
    /// Accepts short names and several spellings of each pad input, so a binding reported in any of
    /// these forms lands on the same index; an unmatched name is returned unchanged as plain text.
    /// </summary>
    static string getButtonSpriteXbox(string button)
    {
        if (button == "A" || button == "Action1")
        {
            return "<sprite=0>";
        }
        else if (button == "B" || button == "Action2")
        {
            return "<sprite=1>";
        }
        else if (button == "X" || button == "Action3")
        {
            return "<sprite=2>";
        }
        else if (button == "Y" || button == "Action4")
        {
            return "<sprite=3>";
        }
        else if (button == "leftstick" || button == "LeftStickLeft" || button == "LeftStickDown" || button == "LeftStickRight" || button == "LeftStickUp")
        {
            // With sticks swapped, left-stick names show index 5 and right-stick names index 4;
            // when no Buttons instance exists, no swap is applied.
            if (Buttons.instance && Buttons.instance.IsSticksSwapped())
            {
                return "<sprite=5>";
            }
            return "<sprite=4>";
        }
        else if (button == "rightstick" || button == "RightStickLeft" || button == "RightStickDown" || button == "RightStickRight" || button == "RightStickUp")
        {
            if (Buttons.instance && Buttons.instance.IsSticksSwapped())
            {
                return "<sprite=4>";
            }
            return "<sprite=5>";
        }
        else if (button == "lb" || button == "LeftBumper" || button == "Left Bumper"  )
        {
            return "<sprite=6>";
        }
        else if (button == "lt" || button == "Left Trigger" || button == "LeftTrigger")
        {
            return "<sprite=7>";
        }
        else if (button == "rt" || button == "Right Trigger" || button == "RightTrigger")
        {
            return "<sprite=8>";
        }
        else if (button == "rb" || button == "Right Bumper" || button == "RightBumper")
        {
            return "<sprite=9>";
        }
        else if (button == "lr")
        {
            return "<sprite=10>";
        }
        else if (button == "DPad Left" || button == "DPadLeft")
        {
            return "<sprite=11>";
        }
        else if (button == "DPad Right" || button == "DPadRight")
        {
            return "<sprite=12>";
        }
        else if (button == "DPad Up" || button == "DPadUp")
        {
            return "<sprite=13>";
        }
        else if (button == "DPad Down" || button == "DPadDown")
        {
            return "<sprite=14>";
        }
        return button;
    }


    /// <summary>
    /// PlayStation names: "lb", "L1" and "Left Bumper" all give index 6, and indices 15 to 17 exist
    /// only in this mapper.
    /// </summary>
    static string getButtonSpritePS(string button)
    {
        if (button == "Cross")
        {
            return "<sprite=0>";
        }
        else if (button == "Circle")
        {
            return "<sprite=1>";
        }
        else if (button == "Square")
        {
            return "<sprite=2>";
        }
        else if (button == "Triangle")
        {
            return "<sprite=3>";
        }
        else if (button == "leftstick")
        {
            if (Buttons.instance && Buttons.instance.IsSticksSwapped())
            {
                return "<sprite=5>";
            }
            return "<sprite=4>";
        }
        else if (button == "rightstick")
        {
            if (Buttons.instance && Buttons.instance.IsSticksSwapped())
            {
                return "<sprite=4>";
            }
            return "<sprite=5>";
        }
        else if (button == "lb")
        {
            return "<sprite=6>";
        }
        else if (button == "lt" || button == "Left Trigger")
        {
            return "<sprite=7>";
        }
        else if (button == "rt" || button == "Right Trigger")
        {
            return "<sprite=8>";
        }
        else if (button == "Right Bumper" || button == "R1")
        {
            return "<sprite=9>";
        }
        else if (button == "Left Bumper" || button == "L1")
        {
            return "<sprite=6>";
        }
        else if (button == "lr")
        {
            return "<sprite=10>";
        }
        else if (button == "DPad Left")
        {
            return "<sprite=11>";
        }
        else if (button == "DPad Right")
        {
            return "<sprite=12>";
        }
        else if (button == "DPad Up")
        {
            return "<sprite=13>";
        }
        else if (button == "DPad Down")
        {
            return "<sprite=14>";
        }
        else if (button == "Options")
        {
            return "<sprite=15>";
        }
        else if (button == "TouchPad Button")
        {
            return "<sprite=16>";
        }
        else if (button == "Share")
        {
            return "<sprite=17>";
        }
        return button;
    }

    /// <summary>
    /// Indices 0 and 1 go to B and A, and 2 and 3 go to Y and X, the reverse of the Xbox pairs. The
    /// menu names "MenuBack" and "MenuOk", plus "Confirm", are accepted as button names.
    /// </summary>
    static string getButtonSpriteSwitch(string button)
    {
        Debug.Log("GetSWITCH: " + button);
        if (button == "B" || button == "Action2" || button == "MenuBack" || button == "NintendoSwitchBack")
        {
            return "<sprite=0>";
        }
        else if (button == "A" || button == "Action1" || button == "NintendoSwitchAccept" || button == "MenuOk" || button == "Confirm")
        {
            return "<sprite=1>";
        }
        else if (button == "Y" || button == "Action4")
        {
            return "<sprite=2>";
        }
        else if (button == "X" || button == "Action3")
        {
            return "<sprite=3>";
        }
        else if (button == "leftstick" || button == "LeftStickLeft" || button == "LeftStickDown" || button == "LeftStickRight" || button == "LeftStickUp")
        {
            if (Buttons.instance && Buttons.instance.IsSticksSwapped())
            {
                return "<sprite=5>";
            }
            return "<sprite=4>";
        }
        else if (button == "rightstick" || button == "RightStickLeft" || button == "RightStickDown" || button == "RightStickRight" || button == "RightStickUp")
        {
            if (Buttons.instance && Buttons.instance.IsSticksSwapped())
            {
                return "<sprite=4>";
            }
            return "<sprite=5>";
        }
        else if (button == "lb" || button == "LeftBumper" || button == "Left Bumper" || button == "L")
        {
            return "<sprite=6>";
        }
        else if (button == "lt" || button == "Left Trigger" || button == "LeftTrigger")
        {
            return "<sprite=7>";
        }
        else if (button == "rt" || button == "Right Trigger" || button == "RightTrigger")
        {
            return "<sprite=8>";
        }
        else if (button == "rb" || button == "Right Bumper" || button == "RightBumper" || button=="R")
        {
            return "<sprite=9>";
        }
        else if (button == "lr")
        {
            return "<sprite=10>";
        }
        else if (button == "DPad Left" || button == "DPadLeft")
        {
            return "<sprite=11>";
        }
        else if (button == "DPad Right" || button == "DPadRight")
        {
            return "<sprite=12>";
        }
        else if (button == "DPad Up" || button == "DPadUp")
        {
            return "<sprite=13>";
        }
        else if (button == "DPad Down" || button == "DPadDown")
        {
            return "<sprite=14>";
        }

        return button;
    }

    /// <summary>
    /// Only the three mouse buttons and "leftstick" get icons, with "MiddleButton" and "rt" sharing
    /// index 1; any other key name is returned as text, so a binding "Space" yields "]Space[".
    /// </summary>
    static string getButtonSpriteDesktop(string button)
    {
        if (button == "LeftButton")
        {
            return "<sprite=0>";
        }
        else if (button == "MiddleButton")
        {
            return "<sprite=1>";
        }
        else if (button == "rt")
        {
            return "<sprite=1>";
        }
        else if (button == "RightButton")
        {
            return "<sprite=2>";
        }
        else if (button == "leftstick")
        {
            return "<sprite=3>";
        }

        return "]" + button + "[";
    }


    /// <summary>
    /// Collapses the InControl device style into "keyboard", "xbox", "ps" or "switch". The Unknown
    /// style counts as keyboard. Any other style gives "", which actionToSprite turns into "NONE"
    /// and GetSpriteAsset into the desktop asset.
    /// </summary>
    static string getControllerType()
    {
        var controller = Buttons.GetDeviceType();
        string controllerType = "";


        switch (controller)
        {
            case InControl.InputDeviceStyle.Unknown:
                controllerType = "keyboard";
                break;

            case InControl.InputDeviceStyle.Xbox360:
            case InControl.InputDeviceStyle.XboxOne:
            case InControl.InputDeviceStyle.XboxSeriesX:
                controllerType = "xbox";
                break;

            case InControl.InputDeviceStyle.PlayStation2:
            case InControl.InputDeviceStyle.PlayStation3:
            case InControl.InputDeviceStyle.PlayStation4:
            case InControl.InputDeviceStyle.PlayStation5:
                controllerType = "ps";
                break;
            case InControl.InputDeviceStyle.NintendoSwitch:
                controllerType = "switch";
                break;
            default:
                break;
        }

        return controllerType;
    }

    /// <summary>
    /// Returns the sprite asset for the current device family, the desktop one for keyboard or an
    /// unmapped style, and null when no ControllerIcons component is registered.
    /// </summary>
    public static TMP_SpriteAsset GetSpriteAsset()
    {
        if (instance)
        {
            string controller = getControllerType();
            if (controller == "ps")
            {
                return instance.spritesPs;
            }
            if (controller == "xbox")
            {
                return instance.spritesXbox;
            }
            if (controller == "switch")
            {
                return instance.spritesSwitch;
            }
            return instance.spritesDesktop;
        }
        return null;
    }
}
