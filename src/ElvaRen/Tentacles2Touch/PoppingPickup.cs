/*
 * Pickup that stays invisible until Lemmy comes within PopUpRadius, then pops into view with a
 * rise and scale animation and can be grabbed like any BasePickup. While visible it counts down
 * its lifetime, slows its rotator as the end nears, and destroys itself with expire effects when
 * time runs out. Its BatchUpdate replaces the base one: the flight still uses the base
 * UpdateFlyToLemmy, but this version has no can't-pickup reaction branch.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Tentacles2Touch
{
		public class PoppingPickup : BasePickup
		{
				private float lifeTime;
				private float popTime;
				public Rotator rotator;

				private bool isPopped;
				private bool isDonePopping;

				[SerializeField] private	PoppingPickupData	poppingPickupData;

				public float expirationTime = 5f;

				protected override void Awake()
				{
						base.Awake();
						// Hidden from the start; PopUp is the only place in this class that shows
						// the graphics again.
						gfx.SetActive(false);
				}

				private void PopUp()
				{
						isPopped = true;
						isDonePopping = false;
						gfx.SetActive(true);

						if (poppingPickupData.PopParticles != null)
						{
								PoolManager.generalPool.Spawn(poppingPickupData.PopParticles, transform.position, transform.rotation);
						}

						poppingPickupData.PopAudioEvent.PostEvent();
				}

				protected void CheckPopDistance()
				{
						if ((Lemmy.Instance.transform.position - transform.position).sqrMagnitude <= poppingPickupData.PopUpRadius.Squared())
						{
								PopUp();
						}
				}

				public override void BatchUpdate(float deltaTime)
				{
						if (this == null)
						{
								return;
						}

						// Order while not flying: wait for the pop distance, then update the
						// lifetime, then the pop animation, then the grab check, which can start a
						// flight that runs from the next frame.
						if (!isFlyingToLemmy)
						{
								if (!isPopped)
								{
										CheckPopDistance();
								}
								else
								{
										//Lifetime
										if (expirationTime != -1f)	//-1f means infinite lifetime
										{
												lifeTime += deltaTime;
												if (lifeTime >= expirationTime)
												{
														Expire();
														return;
												}

												//Slow down rotation speed the closer to lifetime end.
												float percentageComplete = (lifeTime / expirationTime);
												rotator.period = poppingPickupData.RotationPeriodCurve.Evaluate(percentageComplete);
										}

										//Popping effect (moves gfx inside object)
										if (!isDonePopping)
										{
												popTime += Time.deltaTime;

												//Move up
												if (popTime < poppingPickupData.PopCurve[poppingPickupData.PopCurve.length - 1].time)
												{
														gfx.transform.localPosition = Vector3.up * poppingPickupData.PopCurve.Evaluate(popTime);
												}
												else
												{
														gfx.transform.localPosition = Vector3.zero;
														isDonePopping = true;
												}

												//Scale up
												if (popTime < poppingPickupData.PopScaleCurve[poppingPickupData.PopScaleCurve.length - 1].time)
												{
														gfx.transform.localScale = Vector3.one * poppingPickupData.PopScaleCurve.Evaluate(popTime);
												}
												else
												{
														gfx.transform.localScale = Vector3.one;
												}
										}

										CheckGrabDistance();
								}
						}
						else
						{
								UpdateFlyToLemmy(deltaTime);
						}
				}

				protected virtual void Expire()
				{
						if (poppingPickupData.ExpireParticles != null)
						{
								PoolManager.generalPool.Spawn(poppingPickupData.ExpireParticles, transform.position, transform.rotation);
						}
						poppingPickupData.ExpireAudioEvent.PostEvent();
						Destroy(gameObject);
				}

				protected override void DoPickup()
				{
						base.DoPickup();
						// Destroys the object even when the data asset's DestroyOnPickup is false.
						Destroy(gameObject);
				}
		}
}
