/*
 * A camera-facing explosion effect that destroys itself after 1.2 seconds. Time only counts while
 * its animator is enabled, which follows the game's animation setting.
 */
using UnityEngine;

public class SapperExplosion : MonoBehaviour
{
    private Animator anim;
    
    private float timeToLive = 1.2f;
    
	void Awake ()
    {
        anim = GetComponentInChildren<Animator>();
	}
	
	void Update ()
    {
        anim.enabled = MainGameController.isGameAnimEnabled();
        transform.LookAt(MainGameController.MainCamera.transform);
	}

    void FixedUpdate()
    {
        if (anim.enabled)
        {
            timeToLive -= Time.deltaTime;
            if (timeToLive <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
