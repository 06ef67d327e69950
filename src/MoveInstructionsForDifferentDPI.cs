/*
 * At Start, in edit mode as well, turns the detected aspect ratio into a key such as "16x9" and
 * applies the first moveConfigs entry with that key. That entry either translates the object or
 * hides it and its children. Ratios not listed in the switch leave the object as it is.
 */
using UnityEngine;

[AddComponentMenu("Flow/MoverConfig")]
[ExecuteInEditMode]
public class MoveInstructionsForDifferentDPI : MonoBehaviour {

    /// <summary>
    /// Each entry is "key:dx,dy" to translate by whole units, or "key:hide". For example,
    /// "16x9:10,-20" moves the object 10 right and 20 down on 16x9 screens.
    /// </summary>
    public string[] moveConfigs;

    void reconfigForAspectRatio()
    {
        if (moveConfigs.Length <= 0)
        {
            return;
        }
        var aspectRatio = Main.detectedAspectRatio();

        switch (aspectRatio)
        {
            case Main.DeviceAspectRatio.Ratio3x2: 	reconfigForAspectRatioKey("3x2");	break;
            case Main.DeviceAspectRatio.Ratio4x3: 	reconfigForAspectRatioKey("4x3");	break;
            case Main.DeviceAspectRatio.Ratio5x3: 	reconfigForAspectRatioKey("5x3");	break;
            case Main.DeviceAspectRatio.Ratio8x5: 	reconfigForAspectRatioKey("8x5");	break;
            case Main.DeviceAspectRatio.Ratio16x9: 	reconfigForAspectRatioKey("16x9");	break;
            case Main.DeviceAspectRatio.Ratio128x75: reconfigForAspectRatioKey("128x75"); break;
        }
    }

    void reconfigForAspectRatioKey(string key)
    {
        foreach (string moveConfig in moveConfigs)
        {
            // Each entry needs a ':' and, for a move, two values that int.Parse accepts, otherwise
            // this throws.
            string[] items = moveConfig.Split(new char[]{':'});
            if (items[0] == key)
            {
                string[] values = items[1].Split(new char[]{','});
                if (values.Length == 2)
                {
                    // The shift is skipped when the resize multiplier is not 1 and a Scalable is
                    // attached.
                    if (GameConfig.resizeMultipler() == 1 || (gameObject.GetComponent<Scalable>() == null)) {
                        int dx = int.Parse(values[0]);
                        int dy = int.Parse(values[1]);
                        transform.Translate(dx, dy, 0);
                    }
                }
                else if (items[1] == "hide")
                {
                    gameObject.renderer.enabled = false;
                    gameObject.SetActiveRecursively(false);
                }
                // Only the first entry with a matching key is applied, whether or not its value
                // was understood.
                return;
            }
        }
    }

	// Use this for initialization
	void Start () {
        reconfigForAspectRatio();
	}
}
