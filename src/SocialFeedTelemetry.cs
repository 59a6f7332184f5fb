/*
 * Counts each focus loss caused by the GO_TO_CLIENT_SOCIAL_POST action, and on close reports that
 * count with GetDuration through Telemetry.CloseKittyGram.
 */
using NorleRia.BI;
using System.Collections.Generic;

public class SocialFeedTelemetry : SceneTelemetry
{
    private int m_PostViewingCounter;

    public SocialFeedTelemetry(View view)
        : base(view)
    {
    }

    protected override void LoseFocus(Dictionary<string, object> parameters)
    {
        base.LoseFocus(parameters);
        if (SingletonComponent<FlowManager>.Instance.LastUsedActionKey.CompareTo("GO_TO_CLIENT_SOCIAL_POST") == 0)
        {
            m_PostViewingCounter++;
        }
    }

    protected override void SendEvent()
    {
        base.SendEvent();
        Telemetry.CloseKittyGram(m_PostViewingCounter.ToString(), GetDuration());
    }
}
