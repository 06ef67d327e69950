/*
 * Sets up the app on Start. It fixes frame rate, physics step and rendering path, loads GameConfig
 * once per run, and picks texture resolution and GameConfig's resize factor and land approximation
 * from the iOS device generation or the Android screen. It then sets texture filtering by
 * platform. It also offers cached static queries for the screen's aspect-ratio class and the
 * processor count, which CustomFont uses to decide whether to defer baking.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Static, so GameConfig.init runs once per run even if Main starts again in a later scene.
    /// </summary>
    private static bool _alreadyLoaded = false;

    private void prepareTexturesForAndroid ()
    {
    }

    private void prepareTexturesForIDevice ()
    {
        // FindObjectsOfTypeAll returns every loaded Texture2D, not only the ones used in the
        // current scene.
        foreach (Texture2D image in (Texture2D[])Resources.FindObjectsOfTypeAll(typeof(Texture2D))) {
            image.filterMode = FilterMode.Bilinear;
        }
    }

    private void prepareTexturesForOther ()
    {
        foreach (Texture2D image in (Texture2D[])Resources.FindObjectsOfTypeAll(typeof(Texture2D))) {
            image.filterMode = FilterMode.Bilinear;
        }
    }



    private static DeviceAspectRatio _detectedAspectRatio = DeviceAspectRatio.RatioDefault;
    public enum DeviceAspectRatio
    {
        RatioDefault,
        Ratio3x2,
        Ratio4x3,
        Ratio5x3,
        Ratio8x5,
        Ratio16x9,
        Ratio128x75
    }
    
    public static DeviceAspectRatio detectedAspectRatio ()
    {
        // RatioDefault doubles as not-yet-computed, so a screen that matches no case is measured
        // again on every call.
        if (_detectedAspectRatio == DeviceAspectRatio.RatioDefault) {
            _detectedAspectRatio = aspectRatio ();
        }
        return _detectedAspectRatio;
    }
    
    private static DeviceAspectRatio aspectRatio ()
    {
        float width = Screen.width;
        float height = Screen.height;
        
        int sidePercent;
        if (width < height) {
            // The short side over the long side as a rounded percentage: 1136x640 gives 56 (16x9),
            // 1024x768 gives 75, 480x320 gives 67 and 1024x600 gives 59. 1280x800 gives 62.5,
            // which Mathf.Round takes to 62, so both 62 and 63 map to 8x5. Any other value stays
            // RatioDefault.
            sidePercent = (int)Mathf.Round(width / height * 100.0f);
        } else  {
            sidePercent = (int)Mathf.Round(height / width * 100.0f);
        }

        _detectedAspectRatio = DeviceAspectRatio.RatioDefault;
        switch (sidePercent)
        {
            case 66:
            case 67:
                _detectedAspectRatio = DeviceAspectRatio.Ratio3x2;
                break;
            case 75:
                _detectedAspectRatio = DeviceAspectRatio.Ratio4x3;
                break;
            case 60:
                _detectedAspectRatio = DeviceAspectRatio.Ratio5x3;
                break;
            case 62:
            case 63:
                _detectedAspectRatio = DeviceAspectRatio.Ratio8x5;
                break;
            case 56:
                _detectedAspectRatio = DeviceAspectRatio.Ratio16x9;
                break;
            case 58:
            case 59:
                _detectedAspectRatio = DeviceAspectRatio.Ratio128x75;
                break;
            default:
                break;
        }

        return _detectedAspectRatio;
    }

    private static int _processorsAvailableCount = -1;

    public static bool hasMoreThanOneCore()
    {
        // Queried once; -1 marks the count as not yet known.
        if (_processorsAvailableCount == -1)
        {
            getProcessorsAvailableCount();
        }
        return _processorsAvailableCount >= 2;
    }

    public static int getProcessorsAvailableCount()
    {
        // Every platform but Android reports 1, so hasMoreThanOneCore is false there.
        int processorCount = 1;
        if (Application.platform == RuntimePlatform.Android)
        {
            // Asks the Java runtime through JNI; the using blocks release the Java references.
            using (var runtimeClass = new AndroidJavaClass("java.lang.Runtime"))
            {
                using (AndroidJavaObject runtime = runtimeClass.CallStatic<AndroidJavaObject>("getRuntime"))
                {
                    processorCount = runtime.Call<int>("availableProcessors");
                }
            }
        }
        _processorsAvailableCount = processorCount;
        return processorCount;
    }

    /// <summary>
    /// Values equal Android densityDpi numbers; any other density casts to an unnamed value that
    /// matches no case below.
    /// </summary>
    private enum AndroidDensity
    {
        DensityHigh = 240,
        DensityMedium = 160,
        DensityLow = 120
    }

    /// <summary>
    /// Screen diagonal in inches; stays 0 off Android.
    /// </summary>
    private static float _inchesScreen = 0.0f;

    private AndroidDensity getDPIofAndroidDevice ()
    {
        if (Application.platform != RuntimePlatform.Android) {
            // Off Android this returns the zero value, which names no density.
            return default(AndroidDensity);
        }
        
        int densityDpi = 0;
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            
        using (AndroidJavaClass androidUtilDisplayMetricsClass = new AndroidJavaClass("android.util.DisplayMetrics"))
            
        using (AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
            
        using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            
        using (AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager"))
            
        using (AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay")) {
            display.Call("getMetrics", displayMetrics);
            
            densityDpi = displayMetrics.Get<int>("densityDpi");
            float xdpi = displayMetrics.Get<float>("xdpi");
            float ydpi = displayMetrics.Get<float>("ydpi");
            int heightPixels = displayMetrics.Get<int>("heightPixels");
            int widthPixels = displayMetrics.Get<int>("widthPixels");
            
            // Diagonal from pixels and DPI: 480x800 at 240 dpi is 2 by 3.33 inches, about 3.89
            // inches.
            float widthInchesSquared = Mathf.Pow(widthPixels / xdpi, 2);
            float heightInchesSquared = Mathf.Pow(heightPixels / ydpi, 2);
            
            _inchesScreen = Mathf.Sqrt(widthInchesSquared + heightInchesSquared);
        }

        return (AndroidDensity)densityDpi;
    }

    private void basicPreparations ()
    {
        getProcessorsAvailableCount ();

        // Frame pacing: no vsync, a 30 fps target, physics at 10 steps per second, and at most 0.4
        // s of simulated time per frame.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        Time.fixedDeltaTime = 0.1f;
        Time.maximumDeltaTime = 0.4f;
        Screen.sleepTimeout = 10f;
        Camera.mainCamera.renderingPath = RenderingPath.VertexLit;

        if (!_alreadyLoaded) {
            _alreadyLoaded = true;
            GameConfig.init ();
        }

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                // Older generations drop to half-size textures (masterTextureLimit 1),
                // approximation 98 and resize 1.25. The later listed models keep full textures and
                // 32, and unlisted models keep the defaults.
                switch (iPhoneSettings.generation)
                {
                    case iPhoneGeneration.iPhone:
                    case iPhoneGeneration.iPhone3G:
                    case iPhoneGeneration.iPhone3GS:
                    case iPhoneGeneration.iPodTouch1Gen:
                    case iPhoneGeneration.iPodTouch2Gen:
                    case iPhoneGeneration.iPodTouch3Gen:
                        QualitySettings.masterTextureLimit = 1;
                        GameConfig.setLandApproximation(98.0f);
                        GameConfig.resize(1.25f);
                        break;
                    case iPhoneGeneration.iPad1Gen:
                    case iPhoneGeneration.iPhone4:
                    case iPhoneGeneration.iPodTouch4Gen:
                    case iPhoneGeneration.iPad2Gen:
                        QualitySettings.masterTextureLimit = 0;
                        GameConfig.setLandApproximation(32.0f);
                        break;
                    default:
                        break;
                }
                break;
            case RuntimePlatform.Android:

                // The first call fills _inchesScreen; density is used only when no diagonal was
                // measured, and it queries the display again.
                getDPIofAndroidDevice ();
                if (_inchesScreen == 0) {
                    switch (getDPIofAndroidDevice ()) {
                        case AndroidDensity.DensityLow:
                            // Low density is resized only below 155000 pixels, for example 320x480
                            // = 153600.
                            if (Screen.height * Screen.width < 155000) {
                                QualitySettings.masterTextureLimit = 1;
                                GameConfig.resize (1.25f);
                            }
                            break;
                        case AndroidDensity.DensityMedium:
                            GameConfig.resize (1.25f);
                            break;
                        case AndroidDensity.DensityHigh:
                            GameConfig.resize (1.25f);
                            break;
                    }
                } else {
                    // Screens under 4.8 inches, such as the 3.89-inch example above, get resize
                    // 1.25; larger ones keep 1.
                    if (_inchesScreen < 4.8f) {
                        GameConfig.resize (1.25f);
                    }
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Virtual, so a subclass can extend startup.
    /// </summary>
    public virtual void Start ()
    {
        basicPreparations ();

        switch (Application.platform) {
            case RuntimePlatform.IPhonePlayer:
                prepareTexturesForIDevice ();
                break;
            case RuntimePlatform.Android:
                // Android also turns off anisotropic filtering; its texture preparation does
                // nothing.
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                prepareTexturesForAndroid ();
                break;
            default:
                prepareTexturesForOther ();
                break;
        }
    }
}
