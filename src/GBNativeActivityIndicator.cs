using UnityEngine;
using System;

namespace Rentavel
{
/// <summary>
/// Single busy spinner. It can also pause game time while it is shown.
/// </summary>
public static class GBNativeActivityIndicator
{
    private static object _indicatorInstance = null;
    private static float _revertTimeScale = 0;

    public static void ShowActivityIndicator(string message = null, bool stopUnityTime = true)
    {
        if (message == null) message = String.Empty;

        // Saved even when time is not stopped. A second Show before Hide keeps the scale saved
        // by the first.
        if (_indicatorInstance == null) _revertTimeScale = Time.timeScale;

        if (stopUnityTime) Time.timeScale = 0;

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
        // The message is stored only as a marker that the spinner is shown. It is never displayed.
        _indicatorInstance = message;
    }

    public static void HideActivityIndicator()
    {
        // A Hide without a matching Show does nothing and leaves the time scale untouched.
        if (_indicatorInstance != null) //tell native to close it
        {
            Time.timeScale = _revertTimeScale;

            Handheld.StopActivityIndicator();
            _indicatorInstance = null;
        }
    }
}
}
