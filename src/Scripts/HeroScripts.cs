/*
 * Hero-specific behaviour for two heroes, plus the objects their abilities spawn. TortugaScript's
 * active ability sets the shared Defenses.AttackSlow to full strength, and CustomStep then drains
 * it back to zero. Its passive timer periodically sends a TortugaEgg along a path toward the
 * nearest "Obstacle". The egg waits, walks the path, then clears nearby obstacles from the
 * pathfinding grid and explodes. WarChickenScript spends a budget of shot protections on short
 * speed bursts, and its channelled active parents a WarChickenSpin that damages touching defenses.
 * Most timed delays only advance while the game state is InMotion.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TortugaScript : HeroScript
{
    public GameObject TortugaEggPF;
    /// <summary>
    /// Full slow strength; CustomStep drains it linearly to zero over slowTime seconds, so with
    /// slowTime 3 it loses 33 per second.
    /// </summary>
    private float slowValue = 99;
    private bool defensesExist;
    private float slowTime;
    private float passiveMax = 1f, passiveTimer;
    public AudioClip activeSound;
    public List<AudioClip> passiveSounds;

    public override void SetCustom()
    {
        // Both durations grow linearly with Level from the current hero data's base and scaling
        // values.
        slowTime = MainGameController.PlayHeroData.ActiveBaseValue + MainGameController.PlayHeroData.ActiveScalingValue * Level;
        passiveMax = MainGameController.PlayHeroData.PassiveBaseValue + MainGameController.PlayHeroData.PassiveScalingValue * Level;

        // The passive only runs while this flag is set, and CustomStep can clear it but never set
        // it again, so once obstacles run out the passive stays off.
        if (Obstacles().Count > 0)
        {
            defensesExist = true;
        }
        else
        {
            defensesExist = false;
        }
    }

    protected override void CustomStep()
    {
        // Clamped at zero, so the decay is harmless when no active ability has fired.
        Defenses.AttackSlow = Mathf.Max(0, Defenses.AttackSlow - slowValue * Time.deltaTime / slowTime);

        if (defensesExist)
        {
            passiveTimer += Time.deltaTime;
            // The timer resets whether or not an egg was sent, so with passiveMax 5 a launch is
            // attempted about every 5 seconds.
            if (passiveTimer >= passiveMax)
            {
                if (Obstacles().Count > 0)
                {
                    StartCoroutine(FirePassiveAfterDelay());
                }
                else
                {
                    defensesExist = false;
                }
                passiveTimer = 0;
            }
        }
    }

    protected override void UseAbility() { StartCoroutine(FireActiveAfterDelay()); }

    IEnumerator FireActiveAfterDelay()
    {
        float delay = .4f;
        anim.SetTrigger("shortAbility");
        SoundTool.PlaySound(activeSound, false);
        // Time is subtracted only while InMotion, so pausing or other states freeze the countdown
        // instead of skipping it.
        while (delay > 0f)
        {
            if (MainGameController.GameState == MainGameState.InMotion)
            {
                delay -= Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }
        // The slow applies only after the wind-up, at full strength, restarting the decay in
        // CustomStep.
        Defenses.AttackSlow = slowValue;
    }

    IEnumerator FirePassiveAfterDelay()
    {
        float delay = .8f;
        anim.SetTrigger("passiveAbility");
        while (delay > 0f)
        {
            if (MainGameController.GameState == MainGameState.InMotion)
            {
                delay -= Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }
        // Queried again after the delay because obstacles may have been destroyed while the
        // animation played.
        List<GameObject> ObstacleGrabs = Obstacles();
        if (ObstacleGrabs.Count > 0)
        {
            TortugaEgg tortEgg = ((GameObject)Instantiate(TortugaEggPF, transform.position, Quaternion.identity)).GetComponent<TortugaEgg>();
            // Index 0 is the closest obstacle because Obstacles() returns them sorted by distance.
            tortEgg.pathToFollow = PathFinding.Controller.PathFromTill(transform.position, ObstacleGrabs[0].transform.position);
            SoundTool.PlayRandomFromList(passiveSounds, false);
        }
    }

    /// <summary>
    /// Returns every "Obstacle"-tagged object, sorted nearest first by repeatedly picking the
    /// closest remaining one. This is quadratic in the obstacle count, and it returns an empty list
    /// when there are none.
    /// </summary>
    private List<GameObject> Obstacles()
    {
        GameObject[] Obstacles = GameObject.FindGameObjectsWithTag("Obstacle");
        List<GameObject> ObstacleList = new List<GameObject>();
        for (int i = 0; i < Obstacles.Length; i++)
        {
            ObstacleList.Add(Obstacles[i]);
        }
        List<GameObject> Result = new List<GameObject>();
        while (ObstacleList.Count > 0)
        {
            float mindist = float.PositiveInfinity;
            GameObject closest = null;
            for (int j = 0; j < ObstacleList.Count; j++)
            {
                float dist = Vector3.Distance(ObstacleList[j].transform.position, transform.position);
                // Strict less-than keeps the first-found object when two are equally distant.
                if (dist < mindist)
                {
                    mindist = dist;
                    closest = ObstacleList[j];
                }
            }
            Result.Add(closest);
            ObstacleList.Remove(closest);
        }
        return Result;
    }
}

public class WarChickenScript : HeroScript
{
    public AudioClip WarChickenActive;
    public AudioClip WarChickenPassive;
    public GameObject WarChickenSpin;
    public float passiveSpeedupDuration = 1, passiveSpeedupRatio = 2;
    private bool inActive;
    private int PassiveProtections;


    public override void SetCustom()
    {
        shotProtect = true;
        // Each value is truncated to int before multiplying, so base 2.7, scaling 1.5 and Level 3
        // give 2 + 3 * 1 = 5 protections.
        PassiveProtections = (int)MainGameController.PlayHeroData.PassiveBaseValue + Level * (int)MainGameController.PlayHeroData.PassiveScalingValue;
    }

    protected override void CustomStep()
    {

    }

    IEnumerator ActivatePassiveSpeedup()
    {
        // Each protected hit spends one charge, and protection switches off when the charges reach
        // zero.
        PassiveProtections--;
        shotProtect = PassiveProtections > 0;

        SoundTool.PlaySound(WarChickenPassive, false);

        // The speed doubles with the default ratio and reverts after passiveSpeedupDuration
        // seconds.
        useSpeed = standardSpeed * passiveSpeedupRatio;
        yield return new WaitForSeconds(passiveSpeedupDuration);
        useSpeed = standardSpeed;
    }

    protected override void ShotProtectFunc()
    {
        // While channelling, the active ability supplies protection, so hits do not spend passive
        // charges.
        if (!inActive)
            StartCoroutine(ActivatePassiveSpeedup());
    }

    protected override void UseAbility() { StartCoroutine(FireActiveAfterDelay()); }

    IEnumerator FireActiveAfterDelay()
    {
        float delay = .2f;
        anim.SetTrigger("channelAbility");

        SoundTool.PlaySound(WarChickenActive, false);

        Transform child = null;

        noRotate = true;
        shotProtect = true;
        bounceProtect = true;
        useSpeed = 2.5f;
        inActive = true;
        // Overrides the initial value, so the channel lasts 3 seconds of InMotion time.
        delay = 3f;

        // Takes the first Transform tagged "HeroSpine", searching this object and its children.
        // The spin is then aligned to that spine's yaw minus 90 and parented so it turns with it.
        foreach (Transform currChild in gameObject.GetComponentsInChildren<Transform>())
        {
            if (currChild.CompareTag("HeroSpine"))
            {
                child = currChild;
                break;
            }
        }

        WarChickenSpin spin = ((GameObject)Instantiate(WarChickenSpin, transform.position, Quaternion.Euler(new Vector3(0, child.eulerAngles.y - 90, 0)))).GetComponent<WarChickenSpin>();
        spin.transform.parent = child;
        spin.damagePerSecond = MainGameController.PlayHeroData.ActiveBaseValue + Level * MainGameController.PlayHeroData.ActiveScalingValue;

        while (delay > 0f)
        {
            if (MainGameController.GameState == MainGameState.InMotion)
            {
                delay -= Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }

        // The spin may already be gone, since WarChickenSpin destroys itself on VictoryPan;
        // Unity's null check covers that.
        if (spin != null)
            Destroy(spin.gameObject);

        noRotate = false;
        anim.SetTrigger("stopChannel");
        // Protection is restored only if passive charges remain.
        shotProtect = PassiveProtections > 0;
        bounceProtect = false;
        inActive = false;
        useSpeed = standardSpeed;
    }
}

public class WarChickenSpin : MonoBehaviour
{
    public float damagePerSecond = 1;

    void OnTriggerStay(Collider col)
    {
        if ((MainGameController.GameState == MainGameState.InMotion) && col.gameObject.CompareTag("Defense"))
        {
            Defenses d = col.gameObject.GetComponent<Defenses>();
            // Scaling by deltaTime on each physics step spreads damage so roughly damagePerSecond
            // is dealt per second of contact.
            d.TakeDamage(damagePerSecond * Time.deltaTime);
        }
    }

    void Update()
    {
        if (MainGameController.GameState == MainGameState.VictoryPan)
        {
            Destroy(gameObject);
        }
    }
}

public class ChaosMageExplosion : MonoBehaviour
{
    private float timeToLive = 1.4f;

    void Awake()
    {
        // A random yaw, with the height flattened through NoY, varies how each explosion looks.
        transform.Rotate(0f, Random.Range(0f, 360f), 0f, Space.Self);
        transform.position = MainGameController.NoY(transform.position);
    }

    void FixedUpdate()
    {
        if (MainGameController.isGameAnimEnabled())
        {
            // Spin and lifetime advance only while game animation is enabled, so a paused
            // explosion lingers.
            transform.Rotate(0, 80 * Time.deltaTime, 0);
            timeToLive -= Time.deltaTime;
            if (timeToLive <= 0)
                Destroy(gameObject);
        }
    }
}

public class IdleParticles : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {


    }
}

public class TortugaEgg : MonoBehaviour
{
    public GameObject explosionPF;
    public AudioClip explosionSound;
    private float AttackSpeed = 5f;
    private Vector3 currentFacing;
    private bool idleEnd;
    private Animator anim;
    private bool cheering;
    public AudioClip creepySound;

    [HideInInspector]
    public List<Vector3> pathToFollow = new List<Vector3>();//List of positions that we have to reach to get to our goal.


    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
        StartCoroutine(AttackAfterDelay());

        // The volume divides the global sound setting by 500, and Update keeps reapplying it.
        if (creepySound && audio)
        {
            audio.clip = creepySound;
            audio.volume = SoundTool.SoundVolume / 500f;
            audio.Play();
        }
    }

    void Update()
    {
        anim.enabled = MainGameController.isGameAnimEnabled();
        audio.enabled = MainGameController.isGameAnimEnabled();
        audio.volume = SoundTool.SoundVolume / 500f;
    }

    void FixedUpdate()
    {
        if (MainGameController.GameState == MainGameState.InMotion && idleEnd)
        {
            if (pathToFollow.Count > 0)
            {
                FollowPathToAttack();
                FaceDirection();
            }
            else
            {
                // The layer mask selects layer 9 only; each obstacle within 2 units is removed.
                Collider[] Cols = Physics.OverlapSphere(transform.position, 2f, 1 << 9);        // check proximal points
                foreach (Collider Col in Cols)
                {
                    if (Col.gameObject.CompareTag("Obstacle"))
                    {
                        // The obstacle's box footprint, rounded up to whole cells, is marked as
                        // open floor so later paths can cross it.
                        PathFinding.Reclaim(Col.transform.position, Mathf.CeilToInt(Col.gameObject.GetComponent<BoxCollider>().size.x), Mathf.CeilToInt(Col.gameObject.GetComponent<BoxCollider>().size.z), PathFinding.OPENFLOOR);

                        if (Col.GetComponent<Litter>())
                            Col.GetComponent<Litter>().SpawnCrater();
                        Destroy(Col.gameObject);
                    }
                }
                // The explosion happens even when no obstacle was in range.
                Instantiate(explosionPF, transform.position, Quaternion.identity);
                SoundTool.PlaySound(explosionSound, false);
                Destroy(gameObject);
            }
        }
        // The flag makes the sleep trigger fire only once.
        if (MainGameController.GameState == MainGameState.VictoryPan && !cheering)
        {
            cheering = true;
            anim.SetTrigger("sleep");
        }
    }

    void FollowPathToAttack()
    {
        currentFacing = pathToFollow[0] - transform.position;
        transform.position = Vector3.MoveTowards(transform.position, pathToFollow[0], Time.deltaTime * AttackSpeed);

        if (transform.position == pathToFollow[0])//if you have already reached the point, remove it and follow the next
        {
            pathToFollow.RemoveAt(0);
            // For a 4-point path, reaching points one, two and three leaves 1 point, which is
            // cleared, so the last point is never walked to.
            if (pathToFollow.Count <= 1)//we stop before the end, but if we should not stop move directly to the target
            {
                pathToFollow.Clear();
            }
        }
    }

    void FaceDirection()
    {
        // Atan2(x, z) gives a yaw measured from +z, so a facing of (1, 0, 0) gives 90 degrees.
        float angleToRot = Mathf.Atan2(currentFacing.x, currentFacing.z) * 180 / Mathf.PI;
        float currentRot = transform.eulerAngles.y;
        // Turning is capped at 720 degrees per second, taking the shorter way around.
        float newRot = Mathf.MoveTowardsAngle(currentRot, angleToRot, Time.deltaTime * 720);
        transform.rotation = Quaternion.Euler(0, newRot, 0);
    }

    IEnumerator AttackAfterDelay()
    {
        // Waits 2.4 units of MainGameController.timeSinceStart rather than Unity time; FixedUpdate
        // moves nothing until idleEnd is set.
        float target = MainGameController.timeSinceStart + 2.4f;
        while (MainGameController.timeSinceStart < target)
        {
            yield return new WaitForEndOfFrame();
        }
        idleEnd = true;
        anim.SetTrigger("attack");
    }

}
