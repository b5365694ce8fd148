/*
 * Wraps a uGUI Button. Awake routes the Button's clicks to OnButtonClick and applies the
 * serialized enabled state. When enabled, OnButtonClick raises the _onCClick event with the
 * GameObject, then calls onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quarelio.Linq;

namespace Quarelio.Unity.UI
{
		[RequireComponent(typeof(Button))]
		public class QuarelioButton<T> : QuarelioComponent where T : MonoBehaviour
		{
				[SerializeField]
				bool isEnable = true;

				[SerializeField]
				protected Text lblCaption;

				protected event OnClickDelegate _onCClick;

				public Action onClick;

				private Button _btn;
				public Button UGUIButton
				{
						get
						{
								if (_btn == null) _btn = gameObject.GetComponent<Button>();
								return _btn;
						}
				}

				protected virtual void Awake()
				{
						_btn = gameObject.GetComponent<Button>();
						_btn.onClick.AddListener(OnButtonClick);
						SetEnable(isEnable);
				}

				protected virtual bool enableAction()
				{
						if (!isEnable)
						{
								return false;
						}
						return true;
				}

				public virtual void SetEnable(bool bEnable)
				{
						// Keeps the flag and the Button's interactable state in step; enableAction
						// checks only the flag.
						isEnable = bEnable;
						UGUIButton.interactable = bEnable;
				}


				public virtual void SetVisible(bool value)
				{
						gameObject.SetActive(value);
				}


				public virtual void SetCaption(string name)
				{
						if (lblCaption != null)
						{
								lblCaption.text = name;
						}
				}

				public virtual void SetCaption(string name, FontStyle style)
				{
						if (lblCaption != null)
						{
								// A null name keeps the current text while still applying the
								// style.
								if (name != null) lblCaption.text = name;
								lblCaption.fontStyle = style;
						}
				}

				public virtual void OnButtonClick()
				{
						if (!enableAction()) return;
						if (_onCClick != null) _onCClick(gameObject);
						if (onClick != null) onClick();
				}

				public static void AddClick<U>(GameObject go, OnClickDelegate onClickDelegate) where U : QuarelioButton<U>
				{
						// Both AddClick and RemoveClick add the U component when the object lacks
						// it, instead of skipping such objects.
						var quarelioBtn = go.AddOrGetComponent<U>();
						quarelioBtn._onCClick += onClickDelegate;
				}

				public static void RemoveClick<U>(GameObject go, OnClickDelegate onClickDelegate) where U : QuarelioButton<U>
				{
						var quarelioBtn = go.AddOrGetComponent<U>();
						quarelioBtn._onCClick -= onClickDelegate;
				}

		}
}
