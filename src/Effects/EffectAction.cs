/*
 * Turns a serializable effect description into a LeanTween on a GameObject. DoAction waits a frame
 * and sets the easing to linear when none was chosen. It then adds or gets the component for the
 * chosen type, passes it this action through Set, and calls Push. Each component fills in the
 * EffectTweenBase hooks: BeforeAction snaps the object to the start value, and OnAction tweens
 * towards the target and reports completion through OnFinish. Stop cancels tweens on the object,
 * and GetValue converts the stored Vector3 into the component's own value type. When the object is
 * missing, OnAction calls OnFinish directly instead of tweening.
 */
using System;
using System.Collections;
using UnityEngine;
using Quarelio.Tween;
using Quarelio.Linq;

namespace Quarelio.Unity.Effects
{
		/// <summary>
		/// Generic effect action. Can move, scale, rotate, shake
		/// or fade an object.
		/// </summary>
		[Serializable]
		public class EffectAction
		{
				public enum EffectType { Move, Scale, Rotate, Shake, Alpha};
				public GameObject @object;
				public EffectType type;
				public Vector3 from;
				public Vector3 to;
				public float delay;
				public float time;
				public LeanTweenType tweenType;
				public bool dontStopCurrentTween;
				public bool forceNextStepOnfinish;

				internal Action callback;

				public IEnumerator DoAction()
				{
						// Yielding null first makes the tween start on the frame after the
						// coroutine begins, not the frame it is started in.
						yield return null;

						//Default is linear
						if (tweenType == LeanTweenType.Unknown) tweenType = LeanTweenType.linear;


						// The linear default is written back into the field, so it stays for later
						// runs. A null object makes the whole action do nothing, and no component
						// is added.
						if (@object != null)
						{
								switch (type)
								{
										case EffectType.Move:
												@object.AddOrGetComponent<EffectMove>().Set(this).Push();
												break;
										case EffectType.Scale:
												@object.AddOrGetComponent<EffectScale>().Set(this).Push();
												break;
										case EffectType.Rotate:
												@object.AddOrGetComponent<EffectRotate>().Set(this).Push();
												break;
										case EffectType.Shake:
												@object.AddOrGetComponent<EffectShake>().Set(this).Push();
												break;
                    case EffectType.Alpha:
                        @object.AddOrGetComponent<EffectAlpha>().Set(this).Push();
                        break;
								}
						}
				}
		}

    public class EffectAlpha : EffectTweenBase<EffectAlpha, float>
    {
        public override void Stop()
        {
            if (@object != null)
            {
                // LeanTween.cancel with a GameObject cancels every tween on that object, so
                // stopping one effect also halts move, scale, rotate or alpha tweens running on
                // the same object.
                LeanTween.cancel(@object);
            }
        }

        protected override void BeforeAction()
        {
            if (@object != null)
            {
                // A zero-duration tween sets the alpha to the start value at once; it reads the
                // object's RectTransform.
                LeanTween.alpha(@object.GetComponent<RectTransform>(), from, 0);
            }
        }

        protected override void OnAction()
        {
            if (@object != null)
            {
                LeanTween.alpha(@object.GetComponent<RectTransform>(), to, time)
                    .setEase(tweenType)
                    .setOnComplete(OnFinish);
            }
            else
            {
                OnFinish();
            }
        }

        /// <summary>
        /// Picks the first non-zero component in x, y, z order. For example, (0, 0.5, 0) yields 0.5
        /// and an all-zero vector yields 0, so an alpha may be entered on any axis of from and to.
        /// </summary>
        protected override float GetValue(Vector3 v)
        {
            if (v.x != 0) return v.x;
            else if (v.y != 0) return v.y;
            else if (v.z != 0) return v.z;
            else return v.x;
        }
    }

		/// <summary>
		/// Effect move.
		/// </summary>
		public class EffectMove : EffectTweenBase<EffectMove, Vector3>
		{
				public override void Stop()
				{
						if (@object != null)
						{
								LeanTween.cancel(@object);
						}
				}

				protected override void BeforeAction()
				{
						// The start position is set in local space, matching the local move
						// started in OnAction.
						transform.localPosition = from;
				}

				protected override void OnAction()
				{
						if (@object != null)
						{
								LeanTween.moveLocal(@object, to, time)
										.setEase(tweenType)
										.setOnComplete(OnFinish);
						}
						else
						{
								OnFinish();
						}
				}

				/// <summary>
				/// The stored Vector3 already is this effect's value type, so it passes through
				/// unchanged.
				/// </summary>
				protected override Vector3 GetValue(Vector3 v)
				{
						return v;
				}
		}

		/// <summary>
		/// Effect rotate.
		/// </summary>
		public class EffectRotate : EffectTweenBase<EffectRotate, Vector3>
		{
				public override void Stop()
				{
						if (@object != null)
						{
								LeanTween.cancel(@object);
						}
				}

				protected override void BeforeAction()
				{
						// from holds Euler angles in degrees and is converted to a rotation here.
						transform.localRotation = Quaternion.Euler(from);
				}

				protected override void OnAction()
				{
						if (@object != null)
						{
								// rotateLocal also takes to as Euler angles, so from and to use
								// the same units.
								LeanTween.rotateLocal(@object, to, time)
										.setEase(tweenType)
										.setOnComplete(OnFinish);
						}
						else
						{
								OnFinish();
						}
				}

				protected override Vector3 GetValue(Vector3 v)
				{
						return v;
				}
		}

		/// <summary>
		/// Effect scale.
		/// </summary>
		public class EffectScale : EffectTweenBase<EffectScale, Vector3>
		{
				public override void Stop()
				{
						if (@object != null)
						{
								LeanTween.cancel(@object);
						}
				}

				protected override void BeforeAction()
				{
						transform.localScale = from;
				}

				protected override void OnAction()
				{
						if (@object != null)
						{
								// LeanTween.scale tweens localScale, the same property that
								// BeforeAction sets.
								LeanTween.scale(@object, to, time)
										.setEase(tweenType)
										.setOnComplete(OnFinish);
						}
						else
						{
								OnFinish();
						}
				}

				protected override Vector3 GetValue(Vector3 v)
				{
						return v;
				}
		}

		
}
