// Stand-ins for the Android native plug-ins the game calls: the singleton base, the camera and
// its pick result, popups, settings, the licence server (which always refuses), the gallery
// and the vibrator. The "device" returns the picture file the host or a test chose
// (Stubs.Host.NextPicture), else a failed result.
using System;
using System.IO;
using UnityEngine;
using Stubs;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;
    public static T Instance
    {
        get
        {
            if (!instance)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}

public class AN_Result
{
    public bool IsSucceeded { get; private set; }
    public AN_Result(bool IsResultSucceeded) { IsSucceeded = IsResultSucceeded; }
}

public class AndroidImagePickResult : AN_Result
{
    public Texture2D Image { get; private set; }
    public string ImagePath { get; private set; }
    public AndroidImagePickResult(Texture2D image, string path) : base(image != null)
    {
        Image = image;
        ImagePath = path;
    }
}

public class AndroidCamera : SA_Singleton<AndroidCamera>
{
    public event Action<AndroidImagePickResult> OnImagePicked = delegate { };

    public void GetImageFromCamera()
    {
        var path = Host.TakePicture();
        OnImagePicked(new AndroidImagePickResult(NativeGallery.LoadImageAtPath(path, int.MaxValue), path));
    }
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message) => Host.Popup(title, message);
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        Host.Popup(title, message);
        return new AndroidMessage();
    }
}

public class AndroidNativeSettings
{
    public static AndroidNativeSettings Instance { get; } = new AndroidNativeSettings();
    public string base64EncodedPublicKey = string.Empty;
}

public enum AN_LicenseRequestResult { LICENSED, NOT_LICENSED }

/// <summary>The licence server: it refuses every request, and the plug-in's answer reaches the manager.</summary>
public static class AN_LicenseManagerProxy
{
    public static void StartLicenseRequest(string base64PublicKey)
    {
        Host.Report("licence request refused");
        GameObject.Find("AN_LicenseManager")?.SendMessage("OnLicenseRequestRes", AN_LicenseRequestResult.NOT_LICENSED.ToString());
    }
}

public static class NativeGallery
{
    public enum Permission { Denied, Granted, ShouldAsk }
    public delegate void MediaPickCallback(string path);

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        var path = Host.TakePicture();
        callback(path != null && File.Exists(path) ? path : null);
        return Permission.Granted;
    }

    /// <summary>Loads a PNG, scaled down so that no side is bigger than maxSize; null when it can't.</summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        if (imagePath == null || !File.Exists(imagePath)) return null;
        var texture = new Texture2D(1, 1);
        if (!texture.LoadImage(File.ReadAllBytes(imagePath))) return null;
        if (maxSize <= 0 || (texture.width <= maxSize && texture.height <= maxSize)) return texture;
        float scale = (float)maxSize / Math.Max(texture.width, texture.height);
        var scaled = new Texture2D(Math.Max(1, (int)(texture.width * scale)), Math.Max(1, (int)(texture.height * scale)));
        scaled.CopyScaled(texture);
        return scaled;
    }
}

public static class Vibrator
{
    public static void Vibrate(long milliseconds) => Host.Report("vibrate " + milliseconds);
}
