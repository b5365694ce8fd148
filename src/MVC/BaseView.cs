/*
 * Base for UI views that EsSceneManager keeps track of. Show may play an entry clip, then
 * activates the object. Hide may play an exit clip and wait for it to end. It then asks the
 * manager to hide the view, which calls DoHideAndRemove to destroy or deactivate it, and
 * afterwards runs the onHide callback.
 */
using System;
using UnityEngine;
using Quarelio.Threading.Tasks;
using Quarelio.Linq;

namespace Quarelio.Unity.MVC
{
		public interface IView
		{
			bool IsAlive { get; }
			BaseView Show();
			void Hide();
		}

		public abstract class BaseView : QuarelioComponent, IView
		{
				[HideInInspector]
				public System.Guid viewId = System.Guid.NewGuid();
				public int renderOrder;

				[SerializeField]
				private GameObject targetAnim;

				[SerializeField]
				private AnimationClip animOn;

				[SerializeField]
				private AnimationClip animOff;

				/// <summary>
				/// Views that override this to false are only deactivated on hide and stay in the
				/// manager's list, so GetOrCreateView hands back the same instance next time.
				/// </summary>
				protected virtual bool IsDestroyOnHide { get; } = true;
				protected Action onViewHide;
				/// <summary>
				/// Unity's overloaded null check makes this false once the view or its GameObject is
				/// destroyed, even though the reference remains.
				/// </summary>
				public bool IsAlive => this != null && gameObject != null;

				public BaseView SetOnHide(Action onHide)
				{
						onViewHide = onHide;
						return this;
				}

				public virtual BaseView Show()
				{
						if (animOn != null)
						{
								if (targetAnim == null) targetAnim = gameObject;
								// playAutomatically is turned off so the component does not start
								// a clip on its own; the entry clip is registered under the name
								// show and played.
								var anim = targetAnim.AddOrGetComponent<Animation>();
								anim.playAutomatically = false;
								anim.clip = animOff;
								anim.AddClip(animOn, "show");
								anim.Play("show");
						}

						gameObject.SetActive(true);
						enabled = true;
						return this;
				}

				public virtual void Hide()
				{
						if (animOff != null)
						{
								if (targetAnim == null) targetAnim = gameObject;
								var anim = targetAnim.AddOrGetComponent<Animation>();
								anim.playAutomatically = false;
								anim.clip = animOff;
								anim.AddClip(animOff, "hide");
								// When Play succeeds, _DoHide is handed to ActionWaitUntil
								// together with a check that the hide clip stopped playing; when
								// Play fails, hiding happens at once.
								if (anim.Play("hide")) this.ActionWaitUntil(() => !anim.IsPlaying("hide"), _DoHide, false);
								else _DoHide();
						}
						else
						{
								_DoHide();
						}
				}

				private void _DoHide()
				{
						EsSceneManager.Instance.HideView(this);
						// The callback runs after DoHideAndRemove has destroyed or deactivated the
						// view.
						onViewHide?.Invoke();
				}

				public virtual bool DoHideAndRemove()
				{
						if (IsDestroyOnHide)
						{
								Destroy(gameObject);
								return true;
						}
						else
						{
								gameObject.SetActive(false);
								return false;
						}
				}
		}
}
