/*
 * A temporary circular trigger that passes each enemy entering it to its ITrap owner. The owner
 * sets trap, destroyDelay and the size, then calls Activate. Activate enables the collider and
 * schedules destruction after the delay.
 */
using UnityEngine;

public class TrapCollider : MonoBehaviour
{
    public Card.CardName cardName { get; set; }
    public ITrap trap {get; set;}
    public GameObject fireFX;
    [HideInInspector] public float destroyDelay;

    private CircleCollider2D _collider;

    void Awake()
    {
        _collider = GetComponent<CircleCollider2D>();
        // Coin is the default, so the particle effect in Activate plays only when cardName is
        // changed to PoisonTower3 before activation.
        cardName = Card.CardName.Coin; //default card name
    }
    private void Start()
    {
    }
    public void SetTrapSize(float size)
    {
        _collider.radius = size;
    }
    
    public void Activate()
    {
        _collider.enabled = true;

        if(cardName == Card.CardName.PoisonTower3)
        {
            GameObject fx = Instantiate(fireFX, transform.position, Quaternion.identity);
            ParticleSystem ps = fx.GetComponent<ParticleSystem>();
            ParticleSystem.MainModule m_ModuleFireFX = ps.main;

            m_ModuleFireFX.gravityModifier = -0.1f;
            ps.Play();
            Destroy(fx, destroyDelay);
        }

        // After this delay the object is removed, and no further enemies can trigger TrapHit.
        Destroy(gameObject, destroyDelay);
    }

    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.CompareTag("Enemy"))
        {
            // GetComponent may yield null; each TrapHit shown here checks for that.
            trap.TrapHit(target.GetComponent<Enemy>());
        }
    }

}
