using System;
using Services;

/// <summary>
/// Hands a share to the platform's share sheet; SharingCompleteCallback hears how it went.
/// </summary>
public class ShareController
{
    static ShareController sharedInstance;

    public Action<bool> SharingCompleteCallback;

    public static ShareController SharedController()
    {
        if (sharedInstance == null)
        {
            sharedInstance = new ShareController();
        }
        return sharedInstance;
    }

    public void ShowView(string text, byte[] image, int width, int height)
    {
        ShareSheet.Share(text, image, width, height, done =>
        {
            if (SharingCompleteCallback != null)
            {
                SharingCompleteCallback(done);
            }
        });
    }
}
