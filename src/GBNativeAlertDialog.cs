/*
 * Shows a native Android message dialog and freezes Unity time while it is open. The previous time
 * scale is restored when the dialog completes.
 */
using UnityEngine;
using System;

namespace Rentavel
{
public static class GBNativeAlertDialog
{
    public static void ShowAlert(String title, String message, String buttonText = "OK")
    {
        // Declared as null first so the delegate can refer to itself when it unsubscribes.
        Action completed = null;
        // Captured per call, so each dialog restores the scale that was in effect when it was
        // opened.
        float revertTimeScale = Time.timeScale;
        Time.timeScale = 0;
        AndroidMessage dialog = AndroidMessage.Create(title, message, buttonText);
        completed = delegate()
        {
            Time.timeScale = revertTimeScale;
            dialog.OnComplete -= completed;
        };
        dialog.OnComplete += completed;
    }

}
}
