/*
 * A straight-flying shot aimed at defenses, with two modes. With TargetZone at zero, it hits on
 * trigger contact and damages either the struck defense or, if Explosive, every Defense-tagged
 * collider within 3 units. With a nonzero TargetZone, it ignores contact and bursts once its
 * remaining lifetime drops to TargetZone. A shot that has not burst is destroyed when its
 * 10-second timeout runs out.
 */
using UnityEngine;

public class UnguidedProjectile : MonoBehaviour
{
    public float FlyingSpeed = 12f;
    
    public float TargetZone;
    
    public bool Explosive;
    
    public float damage = 1f;
    
    private bool canDamage = true;

    private float timeOut = 10f;
    

    private float ExplosionRange = 3f;

    public GameObject ExplosionPF;

    public AudioClip ExplosionSound;
	
    void FixedUpdate()
    {
        if (MainGameController.GameState == MainGameState.InMotion || MainGameController.GameState == MainGameState.VictoryPan)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * FlyingSpeed, Space.Self);
            timeOut -= Time.deltaTime;
            // For example, a TargetZone of 7 bursts after 3 seconds of flight, which is 36 units
            // at the default speed of 12.
            if (TargetZone != 0 && timeOut <= TargetZone)
            {
                TriggerBoom();
            }
            if (timeOut <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (TargetZone == 0 && canDamage && col.gameObject.CompareTag("Defense"))
        {
            if (Explosive)
            {
                Collider[] array = Physics.OverlapSphere(transform.position, ExplosionRange);

                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].CompareTag("Defense"))
                    {
                        Defenses otherDef = array[i].gameObject.GetComponent<Defenses>();
                        otherDef.TakeDamage(damage);
                    }
                }
                
                Instantiate(ExplosionPF, transform.position, Quaternion.identity);

                SoundTool.PlaySound(ExplosionSound,true);
            }
            else
            {
                Defenses otherDef = col.gameObject.GetComponent<Defenses>();
                otherDef.TakeDamage(damage);
            }
            // canDamage stops another trigger contact from dealing damage again before the destroy
            // takes effect.
            canDamage = false;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Always does area damage, whatever Explosive is set to, then plays the effect and the sound
    /// and destroys the shot.
    /// </summary>
    void TriggerBoom()
    {
        Collider[] array = Physics.OverlapSphere(transform.position, ExplosionRange);

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].CompareTag("Defense"))
            {
                Defenses otherDef = array[i].gameObject.GetComponent<Defenses>();
                otherDef.TakeDamage(damage);
            }
        }

        Instantiate(ExplosionPF, transform.position, Quaternion.identity);

        SoundTool.PlaySound(ExplosionSound,true);
        
        Destroy(gameObject);
    }
}
