using UnityEngine;

// Marks the shadow under a character, which HeroScript and BonusGem look up to move or hide.
public class CharacterShadow : MonoBehaviour
{
}
