/*
 * Base for effects driven by a sibling UIButton: Awake subscribes the four abstract handlers and
 * picks the target object, and OnDestroy unsubscribes them.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public abstract class UIButtonEffect : MonoBehaviour
{
	[SerializeField]
	protected GameObject m_GameObjectToEffect = null;
		
	private UIButton m_Button = null;

	protected abstract void OnButtonCancel();
	protected abstract void OnButtonDown();
	protected abstract void OnButtonFire();
	protected abstract void OnButtonUp();

	/// <summary>
	/// Overrides must call base, or the handlers never attach.
	/// </summary>
	protected virtual void Awake()
	{
		m_Button = GetComponent<UIButton>();

		m_Button.ButtonCancelResponse += OnButtonCancel;
		m_Button.ButtonDownResponse += OnButtonDown;
		m_Button.ButtonFiredResponse += OnButtonFire;
		m_Button.ButtonUpResponse += OnButtonUp;

		// With no target set in the inspector, the effect applies to its own object.
		if(m_GameObjectToEffect == null)
		{
			m_GameObjectToEffect = this.gameObject;
		}
	}
	
	/// <summary>
	/// Unsubscribing stops the button from calling into a destroyed effect; overrides must call
	/// base.
	/// </summary>
	protected virtual void OnDestroy()
	{
		m_Button.ButtonCancelResponse -= OnButtonCancel;
		m_Button.ButtonDownResponse -= OnButtonDown;
		m_Button.ButtonFiredResponse -= OnButtonFire;
		m_Button.ButtonUpResponse -= OnButtonUp;
	}
}
