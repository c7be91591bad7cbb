/*
 * Plays the electric-damage material clip when a LemmyDamage message reports this object as the
 * aggressor, after registering for that message in Start; without an assigned Animation it uses
 * the one on this object.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class TentacleTakeDamageReaction : MonoBehaviour {
	public UnityEngine.Animation materialAnimation;
	public AnimationClip electricDamageMaterialAnim;
	
	void Start()
	{
		if (materialAnimation == null)
		{
			materialAnimation = GetComponent<UnityEngine.Animation>();
		}

		ElvaRen.Framework.MessageSystem.Register<LemmyDamage>(LemmyDamaged, gameObject);
	}
	
	public void LemmyDamaged(LemmyDamage message)
	{
		if (message.Damage.agressor == gameObject && electricDamageMaterialAnim != null)
		{
			materialAnimation.Play(electricDamageMaterialAnim.name);
		}
	}
}
