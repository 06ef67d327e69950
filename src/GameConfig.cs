/*
 * Holds game-wide settings as static state: fixed link strings, a resize factor and land
 * approximation that Main sets per device, and PlayerPrefs-backed progress, best scores, sound and
 * music switches and a first-run flag. Sound and music are cached in fields; init loads them and
 * their setters write through.
 */
using UnityEngine;

public class GameConfig
{
    public static string FACEBOOK_API_KEY = "YOUR_FACEBOOK_API_KEY";

    private static string _youTubeURL = "http://youtube.com/user/ExampleGameChannel";
    private static string _vkURL = "http://vk.com";
    private static string _facebookURL = "http://facebook.com";
    private static string _twitterURL = "http://twitter.com/#!/ExampleGameAccount";
    private static string _rateYozhikURL = "http://twitter.com/#!/ExampleGameAccount";
    private static string _policyURL = "http://studio.example/yozhik-privacypolicy.htm";

    /// <summary>
    /// Scale factor read through resizeMultipler; it is 1 until Main sets 1.25 on some devices.
    /// </summary>
    private static float _mul = 1.0f;
    /// <summary>
    /// Read through landApproximation; Main may set 32 or 98 depending on the device.
    /// </summary>
    private static float _landApproximation = 98.0f;

    public static void setLandApproximation (float landApproximation)
    {
        _landApproximation = landApproximation;
    }

    public static float landApproximation ()
    {
        return _landApproximation;
    }

    public static void resize (float mul)
    {
        _mul = mul;
    }

    public static float resizeMultipler ()
    {
        return _mul;
    }
	
	
	
	
	
	
	
	
    private static bool _soundIsOn = false;
    private static bool _musicIsOn = false;
    
	public static bool isDebug()
    {
        return false;
    }
	
    public static int collectedBonusCoinsForLevel(int level)
    {
        // Keys embed the level number, so level 3 reads "level3CollectedBonusCoins"; nothing here
        // writes it.
        return PlayerPrefs.GetInt ("level" + level + "CollectedBonusCoins", 0);
    }
    public static int lastDoneLevelNumber()
    {
        // -1 means no level has been finished yet.
        return PlayerPrefs.GetInt ("lastDoneLevelNumber", -1);
    }
    public static int collectedCoinsWhileGame()
    {
        return PlayerPrefs.GetInt ("userCollectedCoins", 0);
    }
    public static void updateBestScoreForLevel(int level, int score)
    {
        int bestScore = PlayerPrefs.GetInt ("level" + level + "BestScore", 0);
        // Only a strictly higher score is stored, so the key always holds the best score seen.
        if (bestScore < score) {
            PlayerPrefs.SetInt ("level" + level + "BestScore", score);
        }
    }

    public static int scoreForLevel(int level)
    {
        return PlayerPrefs.GetInt ("level" + level + "BestScore", 0);
    }

    public static int collectedScoreWhileGame()
    {
        int result = 0;
        // Sums best scores for levels 0 to 8; any level numbered 9 or above is left out.
        for (int i = 0; i < 9; i++) {
            result += scoreForLevel (i);
        }
        return result;
    }

    public static void setLastDoneLevelNumber(int levelNumber)
    {
        PlayerPrefs.SetInt ("lastDoneLevelNumber", levelNumber);
    }

    public static void init ()
    {
        // Both switches default to off when nothing is saved; until init runs, the getters return
        // false as well.
        _soundIsOn = PlayerPrefs.GetInt ("soundOn", 0) != 0;
        _musicIsOn = PlayerPrefs.GetInt ("musicOn", 0) != 0;
    }
	
    public static string youTubeURL()
    {
        return _youTubeURL;
    }
	
    public static string vkURL()
    {
        return _vkURL;
    }
	
    public static string facebookURL()
    {
        return _facebookURL;
    }
	
    public static string twitterURL()
    {
        return _twitterURL;
    }
	
	
	
    public static bool soundIsOn()
    {
        return _soundIsOn;
    }
	
    public static bool musicIsOn()
    {
        return _musicIsOn;
    }
	
    public static void soundIsOn(bool on)
    {
        _soundIsOn = on;
        // Saved as 1 or 0 to match how init reads it.
        PlayerPrefs.SetInt ("soundOn", _soundIsOn ? 1 : 0);
    }
	
    public static void musicIsOn(bool on)
    {
        _musicIsOn = on;
        PlayerPrefs.SetInt ("musicOn", _musicIsOn ? 1 : 0);
    }
	
	
	
    public static string rateYozhikURL()
    {
        return _rateYozhikURL;
    }
	
    public static bool isRunFirst()
    {
        // True until itRunOnce stores 0.
        return PlayerPrefs.GetInt ("isRunFirst", 1) != 0;
    }

    public static void itRunOnce()
    {
        PlayerPrefs.SetInt ("isRunFirst", 0);
    }
	
    public static string policyURL()
    {
        return _policyURL;
    }
}
