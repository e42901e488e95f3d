/*
 * Shows an attack type either by activating only the icon whose array index equals the enum's
 * integer value, or, when there is a single icon, by swapping its sprite name.
 */
using UnityEngine;

public class UIAtkTypeIcons : MonoBehaviour {
	
	public UISprite[] icons = null;
	
	/// <summary>
	/// Setter only; it toggles icons the same way as the multi-icon branch below.
	/// </summary>
	public AttackType	attackType {
		set {
			for (int i=0; i<icons.Length; ++i)
			{
				icons[i].gameObject.SetActive(i == (int)value);
			}
		}
	}

    public void SetAttackTypeIcon(AttackType type)
    {
        if (icons != null && icons.Length > 1)
        {
            for (int i = 0; i < icons.Length; ++i)
            {
                icons[i].gameObject.SetActive(i == (int)type);
            }
        }
        else if (icons != null && icons.Length == 1)
        {
            // Types other than these four leave the sprite name unchanged.
            switch (type)
            {
                case AttackType.Attack:                 icons[0].spriteName = "ico_attack";    break;
                case AttackType.Defense:                icons[0].spriteName = "ico_defense";   break;
                case AttackType.Complex:                icons[0].spriteName = "ico_mix";       break;
                case AttackType.Support:                icons[0].spriteName = "ico_support";   break;
            }
        }
    }
}
