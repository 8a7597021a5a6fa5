/*
 * Bobs the arrow's world height between 0 and 1 at 0.8 units per second, reversing at each end,
 * and holds it still outside InMotion.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
    private float floatingValue = 0f;
    
    private float negativeModifier = 1f;
    
    void LateUpdate ()
    {
        if (MainGameController.GameState == MainGameState.InMotion)
        {
            floatingValue += Time.deltaTime * negativeModifier * 0.8f;
            if (floatingValue >= 1f || floatingValue <= 0f)
            {
                negativeModifier *= -1f;
                // Clamping after the direction flip pulls an overshoot back into the 0 to 1 range.
                floatingValue = Mathf.Clamp(floatingValue, 0f, 1f);
            }
        }
        transform.position = new Vector3(transform.position.x, floatingValue, transform.position.z);
    }
}
