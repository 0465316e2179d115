using UnityEngine;

public class TruthPreEye : MonoBehaviour
{
    public SkinnedMeshRenderer mesh;
    private MaterialPropertyBlock _props;

    public float startDissolve;
    public float endDissolve;
    public float tween;
    public AnimationCurve curve;

    // Start is called before the first frame update
    void Start()
    {
        _props = new MaterialPropertyBlock();
    }

    // Update is called once per frame
    void Update()
    {
        mesh.GetPropertyBlock(_props);
        Debug.Log("Set Dissolve: " + Mathf.Lerp(startDissolve, endDissolve, curve.Evaluate(tween)));
        _props.SetFloat("_Dissolve", Mathf.Lerp(startDissolve, endDissolve, curve.Evaluate(tween)));
        mesh.SetPropertyBlock(_props);
    }
}
