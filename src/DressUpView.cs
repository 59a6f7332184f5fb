/*
 * Runs the dress-up screen. On load it gives every listed inventory scroller the context
 * character's part cache, and it points the back button at the boutique action until the view
 * closes. When closing with an ACTION parameter of "NEXT", it turns the left background back on
 * and switches the context to the payoff state. It then hands the base closing sequence to that
 * state as its completion callback, so the view really closes only once the payoff calls back.
 */
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.Inventory;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DressUpView : View
{
    [SerializeField]
    DressupContext m_Context = null;

    [Header("Hideable Background Objects")]
    [SerializeField]
    GameObject m_LeftSide = null;

    [SerializeField]
    List<InventoryScrollItemController> m_InventoryScrollers = new List<InventoryScrollItemController>();

    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);
        
        AssignCharacter();

        // The hook is set to null again in CloseView, so it is live only while this view is
        // loaded.
        FlowManager.Instance.OnBackButtonPressed = TriggerDialogPrompt;
    }

    public override void CloseView(Dictionary<string, object> parameters)
    {
        base.CloseView(parameters);

        FlowManager.Instance.OnBackButtonPressed = null;
    }

    public void SetEnabledBackground(bool isEnabled)
    {
        m_LeftSide.SetActive(isEnabled);
    }

    protected override void StartClosingSequence()
    {
        // Any ACTION other than "NEXT", or no ACTION at all, closes at once.
        if (m_Parameters.ContainsKey("ACTION") && string.Equals((string)m_Parameters["ACTION"], "NEXT"))
        {
            // Do not close yet since we are moving to the payoff
            SetEnabledBackground(true);
            // The payoff state has to be current before the cast below, which reads it back from
            // the context.
            m_Context.SetCurrentState(eDressupStateId.PAYOFF_STATE);
            ((m_Context.CurrentState as PayoffState)).InitializePayoffState(base.StartClosingSequence);
        }
        else
        {
            base.StartClosingSequence();
        }
    }

    void AssignCharacter()
    {
        for (int i = 0; i < m_InventoryScrollers.Count; i++)
        {
            m_InventoryScrollers[i].Character = m_Context.Character.PartCache;
        }
    }

    void TriggerDialogPrompt()
    {
        FlowManager.Instance.TriggerAction("GO_TO_BOUTIQUE", null, null, LoadSceneMode.Additive);
    }
}
