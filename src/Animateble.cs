/*
 * Loads a JSON sprite-sheet description, turns each listed animation into a UVAnimation cut from a
 * grid over the renderer's texture, and registers the animations on the main sprite that
 * SpriteManager supplies. Start parses the config, hooks the sprite's completion callback to
 * animationDone and starts the first clip. playAnimation, stopAnimation and animationDone share
 * playedAnimation, _currentUV and _loopUV to chain an optional intro (prevAnim) and follow-up
 * (nextAnim) around a clip and to fall back to "idle".
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Flow/Animateble")]
[RequireComponent(typeof(SpriteManager))]
public class Animateble : MonoBehaviour, Configurable
{
	public TextAsset animationConfig;
    public SpriteManager manager;
    private Sprite animatebleSprite;
    Hashtable animations = new Hashtable();

	/// <summary>
	/// The name most recently recorded; "idle" marks the resting state, and playAnimation ignores a
	/// request equal to this value.
	/// </summary>
	private string playedAnimation;

	public bool likeTextureMap;

    void Reset()
    {
        manager = GetComponent<SpriteManager>();
    }
    void Awake()
    {
        if (!this.gameObject.hasMainComponent())
        {
            gameObject.setMainComponent(this);
        }
    }
    void Start()
    {
        if (animationConfig != null)
        {
            this.enabled = true;
            // parse also sets the main sprite's uvDimensions and fills animations, so it has to
            // run before the clips are added and played.
            var animsData = parse(animationConfig);
            animatebleSprite = manager.mainSprite();
            animatebleSprite.AddAnimations(animsData);

            animatebleSprite.SetAnimCompleteDelegate(animationDone);
			if (likeTextureMap) {
				playedAnimation = "idle";
				playAnyAnimation();
			} else {
            	// This placeholder differs from "idle", so the following playAnimation("idle") is
            	// not skipped as a repeat request.
            	playedAnimation = "__none__";
            	playAnimation("idle");
			}
			manager.updateFirstStepAnimation();
			// Whatever is stored under playedAnimation becomes the clip that stopAnimation
			// restores into _currentUV when it returns to idle.
			_loopUV = (UVAnimation)animations[playedAnimation];
        }
        else
        {
            // Without a config the component stays disabled, and playAnimation returns at once
            // while enabled is false.
            this.enabled = false;
        }
    }

    public void prepareMainSprite(float spriteWidth, float spriteHeight, float textureWidth, float textureHeight)
    {
        // This is the fraction of the texture that one frame covers; for example, 128 px frames on
        // a 512 px texture give 0.25.
        manager.mainSprite().uvDimensions = new Vector2(spriteWidth / textureWidth, spriteHeight / textureHeight);
    }
	
	static string 	NodeSheetConfig = "sheetInfo",
					NodeXNum = "xNum",
					NodeYNum = "yNum",
					NodeFPS = "fps",
					NodeAnimations = "animations",
					NodeName = "name",
					NodeFrameCount = "frameCount",
					NodeStartFrame = "startFrame",
					NodeNextAnim = "nextAnim",
					NodePrevAnim = "prevAnim",
					NodeInfinite = "infinite";
	
	private static Hashtable parsedAnimations = new Hashtable();
    public ArrayList parse(TextAsset config)
    {
        ArrayList rv=null;
        var json_data = LitJson.JsonMapper.ToObject(config.text);
        if (json_data != null)
        {
            var anim_info = json_data[NodeSheetConfig];
			int num_x = (int)anim_info [NodeXNum];
			int num_y = (int)anim_info [NodeYNum];

			// Frame size in pixels comes from dividing the texture by the grid: a 512x256 texture
			// with xNum 4 and yNum 2 gives 128x128 frames, or 0.25 by 0.5 in UV units.
			float w = renderer.material.mainTexture.width;
			float h = renderer.material.mainTexture.height;
            float width  = w / num_x;
            float height = h / num_y;

            prepareMainSprite(width, height, w, h);

            if (rv != null)
            {
                return rv;
            }
            rv = new ArrayList();

            float uv_anim_width  = width  / w;
            float uv_anim_height = height / h;
			
			float default_fps = (float)anim_info[NodeFPS];
			
			for (int i=0; i<json_data[NodeAnimations].Count; i++) {
				anim_info = json_data[NodeAnimations][i];
				var anim_uv = new UVAnimation();
				int startFrame = (int)anim_info[NodeStartFrame];
				int frameCount = (int)anim_info[NodeFrameCount];
				float fps = anim_info.floatValueWithKeyOrDefault(NodeFPS, default_fps);
                // Frames are numbered row by row, so with xNum 4 a startFrame of 6 gives row 1 and
                // column 2.
                int yOffset = (int)Mathf.Floor((float)startFrame / (float)num_x);
                int xOffset = startFrame % num_x;
                anim_uv.BuildUVAnim(new Vector2(0.0f, -uv_anim_height),
		                            new Vector2(uv_anim_width, -uv_anim_height),
		                            num_x, num_y, frameCount, fps, yOffset, xOffset);
				// A clip loops only when this key holds the string "true"; loopCycles is then -1,
				// otherwise 0.
				if (anim_info.containsKey(NodeInfinite) && (string)anim_info[NodeInfinite] == "true") {
					anim_uv.infinite = true;
					anim_uv.loopCycles = -1;
				} else {
					anim_uv.infinite = false;
					anim_uv.loopCycles = 0;
					
				}
				anim_uv.name = (string)anim_info[NodeName];
				anim_uv.prevAnim = anim_info.stringValueWithKeyOrDefault(NodePrevAnim, string.Empty);
				anim_uv.nextAnim = anim_info.stringValueWithKeyOrDefault(NodeNextAnim, string.Empty);
				// Hashtable.Add throws on a name already present, so animation names must be
				// unique within the config.
				animations.Add(anim_uv.name, anim_uv);
				rv.Add(anim_uv);
			}
        }
		
		parsedAnimations[config] = rv;
        return rv;
    }

    public void playAnyAnimation()
    {
        // step is a position in the table's enumeration order, not the config order: with 3
        // animations and Random.value 0.5, step is 1 and the second enumerated key plays.
        int step = (int)(Random.value * (float)animations.Count);
        foreach (string hashKey in animations.Keys)
        {
            if (step <= 0)
            {
                playAnimation(hashKey);
                return;
            }
            --step;                
        }
    }


    private UVAnimation _currentUV;
    private UVAnimation _loopUV;
    private bool __HACK_reset;
    public void playAnimation(string name)
    {
        if (name == null)
        {
            return;
        }
        if (!enabled)
        {
            return;
        }
        if (playedAnimation != name)
        {
            UVAnimation uv = _currentUV;
            __HACK_reset = false;

            // While a clip with a follow-up is playing, the switch is deferred: stopAnimation
            // starts the follow-up and resets playedAnimation to "idle", then the requested name
            // is recorded without being started.
            if (playedAnimation != "idle" &&
                uv != null && uv.nextAnim != string.Empty)
            {
                stopAnimation();
                playedAnimation = name;
                return;
            }
            UVAnimation newUV = (UVAnimation)animations[name];
            if (_currentUV != newUV)
            {
                if (newUV != null)
                {
                    _currentUV = newUV;
                    // The intro clip is played by name first, while _currentUV already points at
                    // the requested clip, whose nextAnim animationDone then consults.
                    if (newUV.prevAnim != string.Empty)
                    {
                        animatebleSprite.PlayAnim(newUV.prevAnim);
                    }
                    else
                    {
                        animatebleSprite.PlayAnim(newUV);
                    }
                }
                else
                {
                    if (newUV != null)
                    {
                        playedAnimation = name;                        
                    }
                    animatebleSprite.PlayAnim(playedAnimation);
                }
            }
        }
    }

    public void stopAnimation()
    {
        stopAnimation(false);
    }

    public void stopAnimation(bool reset)
    {
        // Leaving a non-idle clip plays its nextAnim if it has one, else "idle", and
        // playedAnimation becomes "idle" in both cases. When already idle, reset replays idle only
        // once, until playAnimation switches clips and clears the flag.
        if (playedAnimation != "idle" && playedAnimation != null)
        {
            UVAnimation uv = (UVAnimation)animations[playedAnimation];
            playedAnimation = "idle";
            if (uv != null && uv.nextAnim != string.Empty)
            {
                _currentUV = (UVAnimation)animations[uv.nextAnim];
                animatebleSprite.PlayAnim(uv.nextAnim);
            }
            else
            {
                _currentUV = _loopUV;
                animatebleSprite.PlayAnim("idle");
            }
        }
        else if (reset && !__HACK_reset)
        {
            __HACK_reset = true;
            _currentUV = _loopUV;
            animatebleSprite.PlayAnim("idle");
        }
    }

    public void animationDone()
    {
        // The sprite calls this when a clip completes; the chain continues through
        // _currentUV.nextAnim and otherwise drops back to idle.
        if (_currentUV.nextAnim != string.Empty)
        {
            animatebleSprite.PlayAnim(_currentUV.nextAnim);
        }
        else if (playedAnimation != "idle")
        {
            animatebleSprite.PlayAnim("idle");
        }
        else
        {
            playAnimation(playedAnimation);
        }
    }

    public void configurate(float s, float a, float l, float i)
    {
    }

    public void changeStateByType(int v)
    {
    }
}

/// <summary>
/// Orders sprites by ascending drawLayer for non-generic sorting; equal layers compare as 0, and
/// non-Sprite arguments fail the cast.
/// </summary>
public class SpriteDrawLayerComparer : IComparer
{
    private static Sprite s1;
    private static Sprite s2;

    #region IComparer Members

    int IComparer.Compare(object a, object b)
    {
        s1 = (Sprite)a;
        s2 = (Sprite)b;
        if (s1.drawLayer > s2.drawLayer)
        {
            return 1;
        }
        if (s1.drawLayer < s2.drawLayer)
        {
            return -1;
        }
        return 0;
    }
    #endregion
}
