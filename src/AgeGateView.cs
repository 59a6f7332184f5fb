/*
 * Holds the string keys and action names for an age gate view, plus an enum of its outcomes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class AgeGateView
{
    public const string LOCATION_KEY = "LOCATION";
    public const string PARAMETER_KEY = "PARAMETER";
    public const string RESULT_KEY = "RESULT";
    public const string SUCCESS_ACTION_KEY = "SUCCESS";
    public const string CLOSE_ACTION_KEY = "CLOSE";
    public const string VIEW_CLOSED_ACTION = "CLOSED_ACTION";

    /// <summary>
    /// The explicit values 0, 1 and 2 fix each outcome's integer, so int casts keep their meaning
    /// if members are reordered.
    /// </summary>
    public enum eAgeGateResult
    {
        SUCCESS = 0,
        FAILED = 1,
        CANCELLED = 2
    }
}
