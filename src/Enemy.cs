/*
 * Tracks an enemy's health and the timed effects that towers put on it. Every hit goes through
 * Damage, which scales the value for race resistance and shield, updates the health bar and its
 * colour, reports death to the spawner and pops up the number. Poison and infection share one
 * coroutine slot. An infection ends by spawning a trap collider that hands this enemy in as its
 * trap, so TrapHit passes the infection on to nearby enemies. Slow and stun share a second slot,
 * and each one restores the speed captured in Awake when its time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour, ITrap
{
    #region public variables and properties

    public GameManager.LevelType enemyType;

    public ParticleSystem poisonParticle;
    public ParticleSystem slowParticle;
    public ParticleSystem singleParticle;
    public Image healthBar;
    public Image iceImage;
    public Image shieldImage;

    /// <summary>
    /// The first Break hit clears this for good.
    /// </summary>
    public bool isShielded;

    public int ID { get; set; }
    public bool Infected { get; set; }
    public bool IsDetectable{ get; set; }
    

    /// <summary>
    /// This returns the starting health set by SetHealth, not what is left; RemainingHealth gives
    /// the remaining amount.
    /// </summary>
    public double CurrentHealth
    {
        get { return originalHealth; }
    }

    public double RemainingHealth
    {
        get { return health; }
    }

    /// <summary>
    /// Boss speed comes from EnemyMove's own computation, while other enemies read its stored speed
    /// field.
    /// </summary>
    private float Speed
    {
        get
        {
            if (enemyType == GameManager.LevelType.Boss)
                return enemyMove.ComputeBossSpeed();
            else return enemyMove.speed;

        }
        set => enemyMove.speed = value;
    }

    #endregion

    #region private variables and properties

    private double health;
    private double originalHealth;

    private Collider2D _collider;
    private Coroutine enemyMoveCoroutine;
    private Coroutine iceCoroutine;

    // Move Related
    private EnemyMove enemyMove;

    // Poison Related
    private Coroutine poisonCoroutine;
    private bool isResistentEnemy;

    private float infectSplashRadius;
    private double infectDamagePerInterval;
    private int infectDamageCount;
    private float infectDamageInterval;
    private bool shieldResult;
    private float originalEnemySpeed;
    
    #endregion
    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
        enemyMove = GetComponent<EnemyMove>();
        // Speed is captured once here, before any slow or stun, and every effect restores this
        // value when it ends.
        originalEnemySpeed = Speed;
        IsDetectable = false;
        
    }

    void Start()
    {
        
    }

    public void SetHealth(double health)
    {
        // Both values start equal, so the bar starts full, and originalHealth stays as the divisor
        // for the bar fill.
        this.health = originalHealth = health;
    }

    public void Damage(double damageValue,TowerManager.TowerRace towerRace)
    {
        // The enemy resists when the tower race's enum number equals the current level's enemy
        // type number, unless it is a boss; only the raw integer values are compared.
        isResistentEnemy = ((int)towerRace == (int)EnemySpawner.Instance.GetCurrentLevelEnemyType(GameManager.Instance.CurrentLevelNumber) && enemyType != GameManager.LevelType.Boss);
        
        // A Break hit turns shieldResult false, which hides the shield icon and makes every later
        // hit land unshielded.
        shieldResult = towerRace != TowerManager.TowerRace.Break && isShielded;
        if (isShielded != shieldResult)
            shieldImage.gameObject.SetActive(false);
        isShielded = shieldResult;

        // The factors multiply: 100 on a resistant, shielded enemy gives 100 × 0.75 × 0.2 = 15,
        // while a Break hit never gets the 0.2 because the shield was cleared just above.
        var damage = damageValue * (isResistentEnemy ? 0.75f : 1) * (isShielded ? 0.2f : 1);
        health -= damage;
        // The fill is remaining health over starting health, so a hit that takes more than is left
        // gives a ratio below zero.
        healthBar.fillAmount = (float) (health / originalHealth);
        healthBar.color = GetFillColor(healthBar.fillAmount);

        Vector2 popupPos = new Vector2(transform.position.x, transform.position.y + 0.4f);

        // Death is reported before the popup, and the method still goes on to show the number for
        // the killing hit.
        if (health <= 0)
        {
            EnemySpawner.Instance.EnemyKilled(gameObject);
        }

        switch (towerRace)
        {
            case TowerManager.TowerRace.SingleTarget:
                // if (this) is Unity's destroyed-object check, so the particle plays only while
                // the component still exists.
                if (this)
                    singleParticle.Play();
                // Resisted or shielded hits use the shield popup style, and each race uses its own
                // text colour.
                if (isResistentEnemy || isShielded)
                    UIHelper.PopupShieldText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, new Color(0.21f, 0.54f, 0.0f), UIHelper.PopupMode.MoveUp);
                else 
                    UIHelper.PopupText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, new Color(0.21f, 0.54f, 0.0f), UIHelper.PopupMode.MoveUp);
                break;
            case TowerManager.TowerRace.Poison:
                if (isResistentEnemy || isShielded)
                    UIHelper.PopupShieldText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, new Color(0.95f, 0.42f, 0), UIHelper.PopupMode.MoveUp);
                else 
                    UIHelper.PopupText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, new Color(0.95f, 0.42f, 0), UIHelper.PopupMode.MoveUp);
                break;
            case TowerManager.TowerRace.Freeze:
                if (isResistentEnemy || isShielded)
                    UIHelper.PopupShieldText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, Color.blue, UIHelper.PopupMode.MoveUp);
                else 
                    UIHelper.PopupText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, Color.blue, UIHelper.PopupMode.MoveUp);
                break;
            case TowerManager.TowerRace.Splash:
                if (isResistentEnemy || isShielded)
                    UIHelper.PopupShieldText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, new Color(0.55f, 0.21f, 0), UIHelper.PopupMode.MoveUp);
                else 
                    UIHelper.PopupText(GameManager.Instance.NumberToDisplayText(damage),
                        popupPos, new Color(0.55f, 0.21f, 0), UIHelper.PopupMode.MoveUp);
                break;
            // Break always uses the plain popup, even when the resistance factor was applied.
            case TowerManager.TowerRace.Break:
                UIHelper.PopupText(GameManager.Instance.NumberToDisplayText(damage),
                    popupPos, new Color(0.65f, 0.7f, 0.64f), UIHelper.PopupMode.MoveUp);
                break;
        }
    }

    /// <summary>
    /// The thresholds are strict: exactly 0.75 is yellow, exactly 0.5 is orange, and 0.25 or less
    /// is red.
    /// </summary>
    Color GetFillColor(float fill)
    {
        if (fill > 0.75f)
            return Color.green;
        if (fill > 0.5f)
            return Color.yellow;
        if (fill > 0.25)
            return new Color(1.0f, 0.5f, 0.0f);
        return Color.red;
    }

    public void Poisoned(double damagePerInterval, int damageCount, float damageInterval, TowerManager.TowerRace race = TowerManager.TowerRace.Poison)
    {
        // Restarting drops any running poison or infection, so the new tick count starts fresh
        // instead of stacking.
        if (poisonCoroutine != null)
        {
            StopCoroutine(poisonCoroutine);
            // A stopped infection or poison never reaches its own cleanup.
            Infected = false;
            poisonParticle.Stop();
        }

        poisonCoroutine = StartCoroutine(_Poisoned(damagePerInterval, damageCount, damageInterval, race));
    }

    /// <summary>
    /// Each tick waits one interval before it deals damage, so 3 ticks at 0.5 s land their last hit
    /// at 1.5 s; the particle runs only for the Poison race.
    /// </summary>
    IEnumerator _Poisoned(double damagePerInterval, int damageCount, float damageInterval, TowerManager.TowerRace race = TowerManager.TowerRace.Poison)
    {
        int count = damageCount;
        var wfs = new WaitForSeconds(damageInterval);

        while (count > 0)
        {
            if (race == TowerManager.TowerRace.Poison)
                poisonParticle.Play();
            yield return wfs;
            // Once the enemy has been destroyed, the loop stops and skips the remaining ticks.
            if (this)
                Damage(damagePerInterval, race);
            else
            {
                Debug.Log("Enemy is not alive anymore");
                break;
            }
            count--;
        }

        if (race == TowerManager.TowerRace.Poison)
            poisonParticle.Stop();
    }

    /// <summary>
    /// The settings go into fields because _Infect and TrapHit both read them later. Unlike
    /// Poisoned, this does not clear the flag or the particle, since _Infect sets both again at
    /// once.
    /// </summary>
    public void Infect(double damagePerInterval, int damageCount, float damageInterval, float splashRadius)
    {
        if (poisonCoroutine != null)
            StopCoroutine(poisonCoroutine);
        infectSplashRadius = splashRadius;
        infectDamagePerInterval = damagePerInterval;
        infectDamageCount = damageCount;
        infectDamageInterval = damageInterval;
        poisonCoroutine = StartCoroutine(_Infect());
    }

    IEnumerator _Infect()
    {
        int count = infectDamageCount;
        Infected = true;
        var wfs = new WaitForSeconds(infectDamageInterval);

        while (count > 0)
        {
            poisonParticle.Play();
            yield return wfs;
            if (this)
                Damage(infectDamagePerInterval, TowerManager.TowerRace.Poison);
            else
            {
                break;
            }
            count--;
        }
        // The loop reaches this point both when the count runs out and through the break, so the
        // splash is created either way.
        Infected = false;
        poisonParticle.Stop();
        CreateInfectSplash();
    }

    public void CreateInfectSplash()
    {

        // The collider is loaded by its Resources path, given this enemy as its trap and a destroy
        // delay of 0.1, and sized by the stored splash radius.
        var splashCollider = Instantiate(Resources.Load<TrapCollider>("Prefabs/Towers/Projectiles/TrapCollider"), transform.position, Quaternion.identity);
        splashCollider.trap = this;
        splashCollider.destroyDelay = 0.1f;
        splashCollider.SetTrapSize(infectSplashRadius);
        splashCollider.Activate();
    }

    public void TrapHit(Enemy enemy)
    {
        // The source enemy is skipped so that it does not infect itself again.
        if (enemy != this)
        {
            // A nearby enemy first takes one instant hit worth six intervals, so 10 per interval
            // gives 60. It then starts its own infection with the same settings, which lets the
            // infection spread on from enemy to enemy.
            enemy.Damage(infectDamagePerInterval * 6, TowerManager.TowerRace.Poison);
            enemy.Infect(infectDamagePerInterval, infectDamageCount, infectDamageInterval, infectSplashRadius);
        }
    }

    /// <summary>
    /// A slow halves the speed captured in Awake, not the current speed, so repeated slows never go
    /// below half.
    /// </summary>
    public void Slow(float stunTime)
    {
        if (enemyMoveCoroutine != null)
            StopCoroutine(enemyMoveCoroutine);

        enemyMoveCoroutine = StartCoroutine(_Slow(stunTime, originalEnemySpeed/2, FreezeMode.Slow));
    }

    public void Stun(float pauseTime, TowerManager.TowerRace towerRace)
    {
        if (enemyMoveCoroutine != null)
            StopCoroutine(enemyMoveCoroutine);
        
        // A Splash stun halts the enemy without showing the ice image; other races show it.
        var mode = (towerRace == TowerManager.TowerRace.Splash ? FreezeMode.None : FreezeMode.Stun);
        
        enemyMoveCoroutine = StartCoroutine(_Slow(pauseTime, 0, mode));
    }
    private enum FreezeMode
    {
        Stun,Slow,None
    }
    IEnumerator _Slow(float time, float speed, FreezeMode mode)
    {
        // A replaced slow or stun never reaches its own cleanup.
        iceImage.gameObject.SetActive(false);
        slowParticle.Stop();
        switch (mode)
        {
            case FreezeMode.Stun:
                iceImage.gameObject.SetActive(true);
                break;
            case FreezeMode.Slow:
                slowParticle.Play();
                break;
        }
        // The speed is 0 for a stun and half the original for a slow, and after the wait it
        // returns to the speed captured in Awake.
        enemyMove.SetMoveSpeed(speed);
        yield return new WaitForSeconds(time);
        enemyMove.SetMoveSpeed(originalEnemySpeed);
        switch (mode)
        {
            case FreezeMode.Stun:
                iceImage.gameObject.SetActive(false);
                break;
            case FreezeMode.Slow:
                slowParticle.Stop();
                break;
        }
    }

    /// <summary>
    /// Switches the collider that was fetched in Awake on or off.
    /// </summary>
    public void SetColliderEnabled(bool enabled)
    {
        _collider.enabled = enabled;
    }
}
