/*
 * Heals the player by one point when a collider carrying PlayerGlobal enters this trigger, spawns
 * the optional prefab at this position, then destroys the pickup.
 */
using UnityEngine;

public class HpPickup : MonoBehaviour
{
    public static HpPickup instance;

    public GameObject pickupPrefab;

    private void Awake(){
        instance = this;
    }

    void OnDestroy(){
        // Clears the static reference only when a later-awakened pickup hasn't replaced it.
        if (instance==this) {
            instance = null;
        }
    }

    void OnTriggerEnter(Collider collider){
        if (collider.GetComponent<PlayerGlobal>() != null) pickup();
    }

    void pickup(){
        PlayerGlobal.instance.GetComponent<DamageablePlayer>().AddHealth(1f);

        if (pickupPrefab) Instantiate(pickupPrefab, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }
}
