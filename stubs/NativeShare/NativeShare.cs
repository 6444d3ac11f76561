// Stand-in for the NativeShare plug-in (the device's share sheet): prints what would be shared.
using System;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Console.WriteLine("[share] " + chooserText + ": subject \"" + subject + "\", text \"" + body + "\", link " + url + ", " + mimeType);
    }
}
