/*
 * A gem that, when BeCollected is called, adds one to SaveContainer.BattleGems, hides its
 * renderers, collider and shadow, and shows a "+1" label. Update then moves the label upward while
 * BonusTextTime counts down from 2 seconds, and destroys both the label and the gem when the timer
 * runs out.
 */
using UnityEngine;

public class BonusGem : MonoBehaviour
{
    private GraphicItem BonusText;
   
    private float BonusTextTime = 2f;
    
    public AudioClip CollectSound;
    
    private Animator anim;
    
    private CharacterShadow charShadow;
    
    void Start ()
    {
        anim = GetComponentInChildren<Animator>();
        charShadow = GetComponentInChildren<CharacterShadow>();
    }
    
	void Update ()
    {
        anim.enabled = MainGameController.isGameAnimEnabled();
		if (BonusText)
		{
			// The vertical offset is 0.5 at collection and 2.5 when the timer reaches zero, so the
			// label climbs two units.
			Vector3 screenPoint = MainGameController.MainCamera.WorldToScreenPoint(transform.position + new Vector3(0,2f - BonusTextTime + 0.5f,0));
			// Screen points count y upward from the bottom, while GUI rects count it downward from
			// the top, so y is flipped.
			screenPoint.y = MainGameController.MainCamera.pixelHeight-screenPoint.y;
			BonusText.Location = new Rect(screenPoint.x-25f, screenPoint.y-10f, 50, 20);
			BonusTextTime -= Time.deltaTime;
			if (BonusTextTime <= 0)
			{
				Destroy (BonusText.gameObject);
				Destroy (gameObject);
			}
		}
	}
	
	public void BeCollected ()
	{
		SaveContainer.BattleGems++;
		BonusText = FoilDraw.Label(new Rect (0,0,50f,20f), "+1", Color.yellow, true, "Bonus", new Vector2(), -6, true);
		if (CollectSound)
		{
		    SoundTool.PlaySound(CollectSound, false);
		}
		GetComponent<BoxCollider>().enabled = false;
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			if (rend)
			{
				rend.enabled = false;
			}
		}
		if (charShadow)
		{
			charShadow.gameObject.SetActive(false);
		}
	}
}
