using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar of energy charges, shown as one cell per charge. It starts full.
/// </summary>
public class UIEnergyBar : MonoBehaviour
{
    public int maxCharge = 3;
    public Image[] cells;                   // cell i is shown while the charge is above i

    protected float charge;

    void Start()
    {
        charge = maxCharge;
        updateCells();
    }

    public void AddCharge(float amount)
    {
        charge = Mathf.Min(charge + amount, maxCharge);
        updateCells();
    }

    /// <summary>
    /// Takes amount if the bar holds that much; returns whether it did.
    /// </summary>
    public bool UseCharge(float amount)
    {
        if (!HasCharge(amount))
        {
            return false;
        }
        charge -= amount;
        updateCells();
        return true;
    }

    public bool HasCharge(float amount)
    {
        return charge >= amount;
    }

    public bool HasMaxCharge()
    {
        return charge >= maxCharge;
    }

    private void updateCells()
    {
        if (cells == null)
        {
            return;
        }
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].enabled = i < charge;
        }
    }
}
