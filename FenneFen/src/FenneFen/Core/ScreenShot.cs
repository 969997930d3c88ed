using System;
using System.IO;
using UnityEngine;

namespace FenneFen.Core
{
    /// <summary>
    /// Saves the screen as a numbered PNG in the folder FPSCamera shows:
    /// Application.dataPath/screenshots.
    /// </summary>
    public class ScreenShot : MonoBehaviour
    {
        private static int count;

        public void CaptureScreenshot()
        {
            string folder = Application.dataPath + "/screenshots";
            Directory.CreateDirectory(folder);
            ScreenCapture.CaptureScreenshot(folder + "/screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + (++count) + ".png");
        }
    }
}
