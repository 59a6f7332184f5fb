using System;
using Landano.Advertisements;
using TelraTia.AgeGates;
using NorleRia.FameSystem;
using NorleRia.Utilities;
using UnityEngine;

/// <summary>
/// The bar at the top of the screen: its back button, which also answers the Android back
/// button, and the rewarded-ads button, whose outcome goes to the handlers registered to it.
/// </summary>
public class TopBarManager : SingletonComponent<TopBarManager>
{
    #region Fields

    /// <summary>
    /// Distance between the bar and the view it stands in front of.
    /// </summary>
    private const float DEPTH_OFFSET = 1f;

    [SerializeField]
    private UIButton m_BackButton;

    [SerializeField]
    private UIButton m_AdsButton;

    /// <summary>
    /// The flow action of the back button.
    /// </summary>
    [SerializeField]
    private string m_BackAction = "BACK";

    private bool m_IsBackButtonEnabled = true;

    [Header("Fame")]
    [SerializeField]
    private BoundedText m_FameText;

    [SerializeField]
    private BoundedText m_RankText;

    /// <summary>
    /// The hearts that fly into the fame bar.
    /// </summary>
    [SerializeField]
    private SteeredParticles m_FameParticles;

    [SerializeField]
    private Transform m_FameBar;

    /// <summary>
    /// The gift button opens a rank's reward; it pulses while a payoff is pending.
    /// </summary>
    [SerializeField]
    private UIButton m_GiftButton;

    [SerializeField]
    private Pulse m_GiftPulse;

    private string m_AdRewardId;

    private Action m_OnAdSuccess;

    private Action m_OnAdFail;

    private Action<bool> m_OnAgeGateResult;

    /// <summary>
    /// The bursts of the bar's gift and of its ads button, out of which a payoff's gift comes.
    /// </summary>
    [SerializeField]
    private TimelineAnimationStarter m_GiftBurst;

    [SerializeField]
    private TimelineAnimationStarter m_AdBurst;

    #endregion

    #region Properties

    public UIButton AdsButton
    {
        get { return m_AdsButton; }
    }

    /// <summary>
    /// The flow action of the back button.
    /// </summary>
    public string BackAction
    {
        get { return m_BackAction; }
    }

    /// <summary>
    /// The reward the ads button offers.
    /// </summary>
    public string AdRewardId
    {
        get { return m_AdRewardId; }
    }

    /// <summary>
    /// Whether the gift button's hint may show; off while the first payoff runs.
    /// </summary>
    public bool CanShowGiftHint { get; set; } = true;

    #endregion

    #region Hooks

    protected override void Initialize()
    {
        if (m_BackButton != null)
        {
            m_BackButton.ButtonFiredResponse += OnBackButtonPressed;
        }
        if (m_AdsButton != null)
        {
            m_AdsButton.ButtonFiredResponse += OnAdsButtonFired;
        }
    }

    #endregion

    #region Public methods

    public void BackButtonIsEnabled(bool isEnabled)
    {
        m_IsBackButtonEnabled = isEnabled;
        if (m_BackButton != null)
        {
            m_BackButton.enabled = isEnabled;
        }
    }

    /// <summary>
    /// The ads button is shown when visible, and answers taps when active too. The observers hear
    /// of each time it comes into view.
    /// </summary>
    public void SetRewardedAdsActive(bool isActive, bool isVisible)
    {
        if (m_AdsButton != null)
        {
            if (isVisible && !m_AdsButton.gameObject.activeSelf)
            {
                NotifyObservers(m_AdsButton);
            }
            m_AdsButton.gameObject.SetActive(isVisible);
            m_AdsButton.enabled = isActive && isVisible;
            m_AdsButton.SetEnabled(isActive && isVisible);
        }
    }

    /// <summary>
    /// The Android back button does what the bar's back button does.
    /// </summary>
    public void RefreshAndroidBackButtonAction()
    {
        FlowManager.Instance.OnBackButtonPressed = OnBackButtonPressed;
    }

    /// <summary>
    /// Puts the bar in front of the view.
    /// </summary>
    public void RefreshDepth(View view)
    {
        if (view != null)
        {
            Vector3 position = transform.position;
            position.z = view.transform.position.z - DEPTH_OFFSET;
            transform.position = position;
        }
    }

    /// <summary>
    /// The handlers of the outcome of the ad the button offers for that reward.
    /// </summary>
    public void RegisterToAdButton(string rewardId, Action onAdSuccess, Action onAdFail, Action<bool> onAgeGateResult)
    {
        m_AdRewardId = rewardId;
        m_OnAdSuccess += onAdSuccess;
        m_OnAdFail += onAdFail;
        m_OnAgeGateResult += onAgeGateResult;
    }

    public void UnregisterFromAdButton(Action onAdSuccess, Action onAdFail, Action<bool> onAgeGateResult)
    {
        m_OnAdSuccess -= onAdSuccess;
        m_OnAdFail -= onAdFail;
        m_OnAgeGateResult -= onAgeGateResult;
    }

    /// <summary>
    /// Flies one heart per fame point the request added to FameManager when it was completed (as
    /// many as the bar's particles hold) from the spawn position into the fame bar, the bar showing
    /// the rank of the previous level until they are all in; then the bar shows the new fame and
    /// rank, the gift pulses if a payoff is pending, and onDone is called.
    /// </summary>
    public void AddFameWithParticles(int fame, int previousLevel, Vector3 spawnPosition, Action onDone)
    {
        if (m_RankText != null)
        {
            m_RankText.UpdateText(previousLevel.ToString());
        }

        if (m_FameParticles == null)
        {
            OnFameParticlesDone(onDone);
            return;
        }
        m_FameParticles.Initialize(m_FameBar.position, true, null, null, parameters => OnFameParticlesDone(onDone));
        m_FameParticles.Emit(spawnPosition, fame, true);
    }

    public void PlayGiftPulse()
    {
        if (m_GiftPulse != null)
        {
            m_GiftPulse.Play();
        }
    }

    /// <summary>
    /// Shows FameManager's total fame and rank.
    /// </summary>
    public void RefreshFameDisplay()
    {
        if (m_FameText != null)
        {
            m_FameText.UpdateText(FameManager.Instance.TotalFame.ToString());
        }
        if (m_RankText != null)
        {
            m_RankText.UpdateText(FameManager.Instance.CurrentRank.RankNumber.ToString());
        }
    }

    public void DisableGiftButton()
    {
        if (m_GiftButton != null)
        {
            m_GiftButton.SetEnabled(false);
        }
    }

    /// <summary>
    /// Plays the gift's burst; onBurstDone is called at its end.
    /// </summary>
    public void DoGiftBurst(Action onBurstDone)
    {
        DoBurst(m_GiftBurst, onBurstDone);
    }

    public void DoAdBurst(Action onBurstDone)
    {
        DoBurst(m_AdBurst, onBurstDone);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// A bar without that burst calls back at once.
    /// </summary>
    private void DoBurst(TimelineAnimationStarter burst, Action onBurstDone)
    {
        if (burst != null)
        {
            burst.Play(onBurstDone);
        }
        else
        {
            onBurstDone();
        }
    }

    /// <summary>
    /// An active ads button asks for the age gate, then shows a reward ad; the handlers hear of
    /// both.
    /// </summary>
    private void OnAdsButtonFired()
    {
        if (m_AdsButton.enabled)
        {
            AgeGateBuilder builder = new AgeGateBuilder();
            builder.Succeeded += OnAdsAgeGatePassed;
            builder.ShowAgeGate();
        }
    }

    private void OnAdsAgeGatePassed()
    {
        if (m_OnAgeGateResult != null)
        {
            m_OnAgeGateResult(true);
        }
        AdvertisementHelper.ShowRewardAd(isShown =>
        {
            Action onAdDone = isShown ? m_OnAdSuccess : m_OnAdFail;
            if (onAdDone != null)
            {
                onAdDone();
            }
        });
    }

    private void OnBackButtonPressed()
    {
        if (m_IsBackButtonEnabled && !string.IsNullOrEmpty(m_BackAction))
        {
            FlowManager.Instance.TriggerAction(m_BackAction);
        }
    }

    private void OnFameParticlesDone(Action onDone)
    {
        RefreshFameDisplay();
        if (FameManager.Instance.HasPayoff)
        {
            PlayGiftPulse();
        }
        if (onDone != null)
        {
            onDone();
        }
    }

    #endregion
}
