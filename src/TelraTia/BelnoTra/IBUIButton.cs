using System;

namespace TelraTia.BelnoTra
{
    /// <summary>
    /// A button whose presses, releases and cancels drive the effects on its GameObject.
    /// </summary>
    public interface IBUIButton
    {
        event Action ButtonDownResponse;
        event Action ButtonUpResponse;
        event Action ButtonCancelResponse;
    }
}
