using UnityEngine;

/// <summary>
/// Holds the camera's post effect settings (anti-aliasing, ambient occlusion, depth of field,
/// chromatic aberration) and applies them: each effect component is switched on or off, the
/// chromatic strength and the focus distance go to the post effect material. At its start, after its own
/// defaults, the saved config is applied.
/// </summary>
public class PostprocessingControl : MonoBehaviour
{
    public static PostprocessingControl instance;

    public Behaviour antiAliasing;
    public Behaviour ambientOcclusion;
    public Behaviour depthOfField;
    public Material postMaterial;

    public bool aa = true;
    public bool ao = true;
    public bool dof = true;

    public float defaultFocusSpeed = 2f;

    private bool chromatic = true;
    private float chromaticValue;

    private Transform focusTarget;
    private float focusSpeed;
    private float focusDistance;

    void Awake()
    {
        instance = this;
        focusSpeed = defaultFocusSpeed;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        SetAAState(aa);
        SetAOState(ao);
        SetDofState(dof);
        GameConfig.ApplyConfig();
    }

    void Update()
    {
        // Without a focus target the focus follows the camera rig's focus point.
        Vector3 point = transform.position;
        if (focusTarget)
        {
            point = focusTarget.position;
        }
        else if (CameraMovementControl.instance)
        {
            point = CameraMovementControl.instance.GetFocusPos();
        }
        focusDistance = Mathf.Lerp(focusDistance, Vector3.Distance(transform.position, point), Time.deltaTime * focusSpeed);
        if (postMaterial)
        {
            postMaterial.SetFloat("_FocusDistance", focusDistance);
        }
    }

    public void SetFocusPoint(Transform target, float speed)
    {
        Debug.Log("DOF focus: " + target);
        focusTarget = target;
        focusSpeed = speed;
    }

    public bool GetAAState()
    {
        return aa;
    }

    public bool GetAOState()
    {
        return ao;
    }

    public bool GetDofState()
    {
        return dof;
    }

    public void SetAAState(bool value)
    {
        aa = value;
        if (antiAliasing)
        {
            antiAliasing.enabled = value;
        }
    }

    public void SetAOState(bool value)
    {
        ao = value;
        if (ambientOcclusion)
        {
            ambientOcclusion.enabled = value;
        }
    }

    public void SetDofState(bool value)
    {
        dof = value;
        if (depthOfField)
        {
            depthOfField.enabled = value;
        }
    }

    /// <summary>
    /// Sets the chromatic strength; it only shows while chromatic aberration is on in the options.
    /// </summary>
    public void SetChromaticValue(float value)
    {
        chromaticValue = value;
        chromatic = GameConfig.GetChromatic();
        applyChromatic();
    }

    public void SetChromatic(bool value)
    {
        chromatic = value;
        applyChromatic();
    }

    void applyChromatic()
    {
        if (postMaterial)
        {
            postMaterial.SetFloat("_Chromatic", chromatic ? chromaticValue : 0f);
        }
    }
}
