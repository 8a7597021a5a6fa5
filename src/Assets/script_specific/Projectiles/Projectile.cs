/*
 * A homing shot that flies toward its troop target if it has one, otherwise toward its defense
 * target, otherwise straight ahead, and moves only while the game is InMotion or in VictoryPan.
 * When it reaches its target, it damages either that target or, if Explosive, every matching
 * object within ExplosionRange. It then spawns spawnObjAfterHit if that is set and destroys
 * itself. A shot that drops to a height of -0.5 is also removed.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [HideInInspector]
    public Defenses defTarget;
    [HideInInspector]
    public TroopScript troopTarget;
    [HideInInspector]
    public HeroScript heroTarget;
   
    public bool Explosive;
    
    public GameObject spawnObjAfterHit;
    
    public bool Rotates;
   
    public float ExplosionRange = 1f;
    
    public float damageAmount = 1f;

    void FixedUpdate()
    {        
       if (MainGameController.GameState == MainGameState.InMotion || MainGameController.GameState == MainGameState.VictoryPan)
        {
            if (troopTarget)
            {
                // Speed is 8 units per second, reduced by Defenses.AttackSlow as a percentage: an
                // AttackSlow of 25 gives 6.
                transform.position = Vector3.MoveTowards(transform.position, troopTarget.transform.position, Time.deltaTime * 8f*(100f-Defenses.AttackSlow)/100f);
                transform.LookAt(troopTarget.transform.position);
                // MoveTowards lands exactly on the target once the target is within one step,
                // which is what lets this equality check pass.
                if (transform.position == troopTarget.transform.position)
                {
                    if (Explosive)
                    {
                        // Only colliders on layer 11 are gathered, and only troops that are
                        // Attacking or Hitting take splash damage.
                        Collider[] array = Physics.OverlapSphere(transform.position, ExplosionRange, 1 << 11);

                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i].CompareTag("Troop"))
                            {
                                TroopScript otherDef = array[i].gameObject.GetComponent<TroopScript>();
                                if (otherDef.state == TroopState.Attacking || otherDef.state == TroopState.Hitting)
                                {
                                    otherDef.TakeDamage(damageAmount);
                                }
                            }
                        }

                    }
                    else
                    {
                        troopTarget.TakeDamage(damageAmount);
                    }
                    if (spawnObjAfterHit)
                    {
                        Instantiate(spawnObjAfterHit, transform.position, Quaternion.identity);
                    }
                    
                    Destroy(gameObject);
                }
            }
            else if (defTarget)
            {
                // Shots at defenses move at a flat 8 units per second, unaffected by AttackSlow.
                transform.position = Vector3.MoveTowards(transform.position, defTarget.transform.position, Time.deltaTime * 8f);
                transform.LookAt(defTarget.transform.position);
                if (transform.position == defTarget.transform.position)
                {
                    if (Explosive)
                    {
                        // There is no layer mask here, so any collider tagged Defense within range
                        // is damaged.
                        Collider[] array = Physics.OverlapSphere(transform.position, ExplosionRange);

                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i].CompareTag("Defense"))
                            {
                                Defenses otherDef = array[i].gameObject.GetComponent<Defenses>();
                                otherDef.TakeDamage(damageAmount);
                            }
                        }

                    }
                    else
                    {
                        defTarget.TakeDamage(damageAmount);
                    }
                    if (spawnObjAfterHit)
                    {
                        Instantiate(spawnObjAfterHit, transform.position, Quaternion.identity);
                    }
                    
                    Destroy(gameObject);
                }
            }
            else
            {
                // With no target left, the shot keeps flying along its own forward axis.
                transform.Translate(Vector3.forward * Time.deltaTime * 8f*(100f-Defenses.AttackSlow)/100f, Space.Self);
            }
            if (transform.position.y <= -0.5)
            {
                Destroy(gameObject);
            }
            
            if (Rotates)
            {
                // Spins the first child at 40 degrees per second around its local z axis.
                transform.GetChild(0).transform.Rotate(0,0,40f*Time.deltaTime,Space.Self);
            }
        }
    }
        
    /// <summary>
    /// Removes the shot; this method applies no damage itself.
    /// </summary>
    public void HitHero()
    {
        Destroy(gameObject);
    }
    
}
