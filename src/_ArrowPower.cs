using UnityEngine;

/// <summary>
/// An off-hand power that shoots an arrow. Aiming nocks an arrow at the left hand and charges it
/// over chargeTime, the bow glowing with the charge; a release with more than the minimum charge
/// sends the arrow off along the aim and uses one charge of the arrow energy bar.
/// </summary>
public class _ArrowPower : MonoBehaviour
{
    public MonoBehaviour arrowPrefab;
    public Color color = Color.white;
    public float chargeTime = 1f;

    protected string animationName = "Arrow";
    protected float charge;
    protected float minChargeThreshHold = 0.1f;
    protected bool isAiming;
    protected bool hasUpgrade;              // an upgraded power charges twice as fast
    protected Vector3 direction;
    protected Animator animator;
    protected MonoBehaviour arrowInstance;
    protected Renderer mesh;
    protected Material glowMaterial;
    protected Transform leftHandTransform;

    protected virtual void Start()
    {
        animator = PlayerGlobal.instance ? PlayerGlobal.instance.animator : GetComponentInChildren<Animator>();
        mesh = GetComponentInChildren<MeshRenderer>();
        glowMaterial = mesh ? mesh.material : null;
        leftHandTransform = transform.parent ? transform.parent : transform;
        direction = transform.forward;
    }

    /// <summary>
    /// One fixed step of holding the aim along dir.
    /// </summary>
    public void Aim(Vector3 dir)
    {
        direction = dir;
        if (!isAiming)
        {
            heldStartAnimation();
            isAiming = true;
            charge = 0;
            if (arrowPrefab)
            {
                arrowInstance = Instantiate(arrowPrefab, leftHandTransform);
            }
        }
        charge = Mathf.Min(charge + Time.fixedDeltaTime / (hasUpgrade ? chargeTime * 0.5f : chargeTime), 1f);
        heldChargeAnimation();
        showMeshAlways();
        if (arrowInstance)
        {
            arrowInstance.transform.position = leftHandTransform.position;
            arrowInstance.transform.LookAt(leftHandTransform.position + direction);
        }
        if (glowMaterial)
        {
            glowMaterial.SetFloat("_Glow", getGlowAmount(1));
        }
    }

    public bool IsAiming()
    {
        return isAiming;
    }

    public virtual void Release(Vector3 overrideDirection)
    {
        if (charge <= minChargeThreshHold)
        {
            return;
        }
        if (overrideDirection != Vector3.zero)
        {
            direction = overrideDirection;
        }
        if (arrowInstance)
        {
            Transform t = arrowInstance.transform;
            t.SetParent(null);
            t.position = leftHandTransform.position;
            t.LookAt(t.position + direction);
            arrowInstance = null;
        }
        useCharge();
        StopAim();
    }

    public virtual void NotHoldingAim()
    {
        hideMesh();
    }

    public virtual bool CanAim()
    {
        return !UIArrowEnergyBar.instance || UIArrowEnergyBar.instance.HasCharge(1);
    }

    public virtual void HeldNotAiming()
    {
        heldStartAnimation();
        showMesh();
    }

    public virtual bool IsPullingPlayer()
    {
        return false;
    }

    /// <summary>
    /// Ends the aim; an arrow still nocked is dropped.
    /// </summary>
    public virtual void StopAim()
    {
        isAiming = false;
        charge = 0;
        if (arrowInstance)
        {
            Destroy(arrowInstance.gameObject);
            arrowInstance = null;
        }
        hideMesh();
    }

    /// <summary>
    /// A power with an upgrade item looks it up here; the plain power has none.
    /// </summary>
    public virtual void CheckUpgrades()
    {
        hasUpgrade = false;
    }

    protected virtual float getGlowAmount(float c)
    {
        return 5f + c * charge * 15f;
    }

    protected virtual void heldChargeAnimation()
    {
        animator.Play(animationName, -1, charge);
    }

    protected virtual void heldStartAnimation()
    {
        animator.Play(animationName, -1, 0);
    }

    protected virtual void hideMesh()
    {
        if (mesh)
        {
            mesh.enabled = false;
        }
    }

    protected virtual void showMesh()
    {
        if (mesh)
        {
            mesh.enabled = true;
        }
    }

    protected virtual void showMeshAlways()
    {
        showMesh();
    }

    protected virtual void useCharge()
    {
        if (UIArrowEnergyBar.instance)
        {
            UIArrowEnergyBar.instance.UseCharge(1);
        }
    }
}
