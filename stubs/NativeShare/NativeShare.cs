// Stand-in for the NativeShare plug-in, the phone's share sheet: there is no renderer to read and no sheet to open,
// so it names the screenshot it would take and prints what it would share.
using System;
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    string m_screenshot_path;

    public void CaptureScreenshot()
    {
        m_screenshot_path = Path.Combine(Application.persistentDataPath, "screenshot.png");
        Console.WriteLine("[share] screenshot " + m_screenshot_path);
    }

    public void ShareScreenshotWithText(string text)
    {
        Console.WriteLine("[share] " + text + " with " + m_screenshot_path);
    }
}
