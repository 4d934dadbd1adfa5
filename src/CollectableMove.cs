/*
 * Flies a spawned currency pickup toward a target point and gives feedback when it arrives. It
 * starts disabled, and MasterCanvasUIManager's burst coroutine sets targetPosition and then
 * enables it. From then on, each physics step turns off gravity and pushes the body toward the
 * target. When it touches a trigger whose tag matches its pickupType, it punches the matching shop
 * icon for gems and coins, plays a sound and destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class CollectableMove : MonoBehaviour
{
    public float speed;

    public MasterCanvasUIManager.PickupType pickupType;

    /// <summary>
    /// A world-space point, because FixedUpdatePosition compares it with transform.position.
    /// </summary>
    [HideInInspector] public Vector3 targetPosition;

    private Rigidbody2D rBody;
    private float incrementTime = 0;

    void Awake()
    {
        // Keeps the pickup still until it is released, so the spawner can scale it in first.
        enabled = false;
        rBody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
    }

    private void FixedUpdate()
    {
        if (enabled)
        {
            rBody.gravityScale = 0;
            FixedUpdatePosition();
        }
    }


    void FixedUpdatePosition()
    {
        // Normalizing makes the pushing force equal to speed whatever the distance to the target.
        Vector2 direction = ((targetPosition - transform.position).normalized);

        rBody.AddForce(direction * speed, ForceMode2D.Force);
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if ((pickupType == MasterCanvasUIManager.PickupType.Coin && target.tag == "CollectableCoin") ||
            (pickupType == MasterCanvasUIManager.PickupType.Gem && target.tag == "CollectableGem") ||
            (pickupType == MasterCanvasUIManager.PickupType.Energy && target.tag == "CollectableTarget"))
        {
            if (pickupType == MasterCanvasUIManager.PickupType.Coin)
            {
                // Rewinding first resets any running punch, so quick successive hits start again
                // from the original scale instead of stacking.
                MasterCanvasUIManager.Instance.shopCoinAmountIcon.transform.DORewind();
                MasterCanvasUIManager.Instance.shopCoinAmountIcon.transform
                    .DOPunchScale(new Vector3(1, 1, 1), .1f, 10, 1);
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.addToGem);
            }

            else if (pickupType == MasterCanvasUIManager.PickupType.Gem)
            {
                MasterCanvasUIManager.Instance.shopGemAmountIcon.transform.DORewind();
                MasterCanvasUIManager.Instance.shopGemAmountIcon.transform
                    .DOPunchScale(new Vector3(1, 1, 1), .1f, 10, 1);
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.addToGem);
            }
            else if (pickupType == MasterCanvasUIManager.PickupType.Energy)
            {
                AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.addToEnergy);
            }

            Destroy(gameObject);
        }
    }
}
