/*
 * Renders text as glyph sprites through a SpriteManager, using a glyph table parsed from a text
 * font description and cached per asset. Setting text or calling bakeStringToGameobject clears the
 * previous bake and lays out one line or several '|'-separated lines, either at once or in an
 * end-of-frame coroutine. The coroutines read their arguments from fields, so the latest call's
 * values win. Glyphs load on Start or on the first bake, whichever comes first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One glyph's source rectangle in the font texture, its drawing offsets and the distance to the
/// next glyph.
/// </summary>
class GlyphConfig
{
    public int x;
    public int y;
    public int width;
    public int height;
    public int xOffset;
    public int yOffset;
    public int xAdvance;
}

public class CustomFont : MonoBehaviour
{
    public bool bakeInSeparatedThread = false;
    public enum _CustomFontAlign
    {
        Center,
        Left,
        Right
    }
    public _CustomFontAlign align;
    public int initialOffset = 0;
    public int spacingValue = 3;
    public int verticalKerning = 32;
    public SpriteManager spriteManager;
    public TextAsset fontConfig;
    public Material fontMaterial;

    bool _ready = false;
    bool _dirty = false;
    /// <summary>
    /// Glyph tables keyed by font asset instance ID and shared by every CustomFont, so each asset
    /// is parsed once.
    /// </summary>
    private static Hashtable _cache = new Hashtable();

    public string autoBakingString;
    public int minIntervalLimit;
    public int minInterval;
    public bool moreThanOneLine;

    private string _text;
    public string text
    {
        get
        {
            return _text;
        }
        set
        {
            // Null becomes a single space, and an unchanged value skips the rebake entirely.
            if (value == null)
            {
                value = " ";
            }
            if (value != _text)
            {
                // The bake runs from a zero local position, and afterwards the object is put back
                // where it was.
                Vector3 oldPosition = transform.localPosition;
                transform.localPosition = Vector3.zero;
                _text = value;
                bakeStringToGameobject(_text, null, 0, 0);
                transform.localPosition = oldPosition;
            }
        }
    }

    public void bakeStringToGameobject(string str, GameObject go = null, float offsetX = 0, float offsetY = 0)
    {
        // Every bake after the first removes the earlier sprites; the first bake leaves whatever
        // the manager already holds.
        if (_dirty)
        {
            spriteManager.purge();
        }
        _go = go;
        _offsetX = offsetX;
        _offsetY = offsetY;

        if (!moreThanOneLine)
        {
            _str = str;
            // Deferral happens only on single-core devices, and Main reports one core on every
            // platform but Android; the coroutine still runs on the main thread.
            if (bakeInSeparatedThread && !Main.hasMoreThanOneCore())
            {
                StartCoroutine("bakeString");
            }
            else
            {
                _bakeStringToGameobject(_str, _go, _offsetX, _offsetY);
            }
        }
        else
        {
            // With moreThanOneLine set, '|' separates lines; each line is offset by
            // verticalKerning, centred on offsetY. For 3 lines at 32: offsets -48, -16, 16.
            _strings = str.Split(new char[] {'|'});
            if (bakeInSeparatedThread && !Main.hasMoreThanOneCore())
            {
                StartCoroutine("bakeStrings");
            }
            else
            {
                for (int i = 0; i < _strings.Length; i++)
                {
                    _bakeStringToGameobject(_strings[i], _go, _offsetX, _offsetY + verticalKerning * (i - _strings.Length / 2f));
                }
            }
        }

        _dirty = true;
    }

    private GameObject _go;
    private string _str;
    private float _offsetX;
    private float _offsetY;
    private string[] _strings;

    private IEnumerator bakeString()
    {
        yield return new WaitForEndOfFrame();
        // A text set twice in a frame starts two bakes; each replaces what the other baked.
        spriteManager.purge();
        _bakeStringToGameobject(_str, _go, _offsetX, _offsetY);
    }

    private IEnumerator bakeStrings()
    {
        yield return new WaitForEndOfFrame();
        spriteManager.purge();
        for (int i = 0; i < _strings.Length; i++)
        {
            _bakeStringToGameobject(_strings[i], _go, _offsetX, _offsetY + verticalKerning * (i - _strings.Length / 2f));
        }
    }

    /// <summary>
    /// Lays out glyph sprites left to right, tracking the advance, then shifts all sprites
    /// added in this call by the alignment distance.
    /// </summary>
    private void _bakeStringToGameobject(string str, GameObject go, float offsetX, float offsetY)
    {
        // A bake can arrive before Start has run, so the glyph table is loaded on demand.
        if (!_ready)
        {
            restart();
        }

        if (go == null)
        {
            go = gameObject;
        }
        Vector3 goPos;
        // With a parent, the parent's world position is subtracted from the local position and a
        // zero Y is replaced by -offsetY; without one the object is placed at (0, -offsetY, 0). At
        // the end its world position is set to goPos.
        if (go.transform.parent != null)
        {
            goPos = go.transform.parent.position;
            Vector3 tPos = go.transform.localPosition;
            tPos -= goPos;
            if (tPos.y == 0)
            {
                tPos.y = -offsetY;
            }
            go.transform.localPosition = tPos;
        }
        else
        {
            goPos = go.transform.position;
            go.transform.localPosition = new Vector3(0, -offsetY, 0);
        }

        int advance = 0;
        // Index of the first sprite this call adds, so the alignment shift moves only this call's
        // sprites and not earlier lines.
        int start = spriteManager.lastSpriteIndex();

        // Text is upper-cased and each character indexes the 256-entry glyph table directly.
        char[] chars = str.ToUpper().ToCharArray();
        int halfStep = 0;
        int lastXAdvance = 0;
        for (int n = 0; n < chars.Length; n++)
        {
            GlyphConfig tConfig = configs[chars[n]];
            
            // Worked example: xAdvance 20 after a glyph of 10, xOffset 2 not above
            // minIntervalLimit, and spacing 3 give (10 + 5 + 2 + 3) / 2 = 10. An xOffset above the
            // limit is replaced by minInterval, and the halves use integer division.
            halfStep = (int)((tConfig.xAdvance / 2 + lastXAdvance / 2 + (tConfig.xOffset > minIntervalLimit ? minInterval : tConfig.xOffset) + spacingValue) / 2f);
            lastXAdvance = tConfig.xAdvance;
            // advance grows by halfStep twice per glyph, once before and once after placing it, so
            // the sprite sits centred in its slot.
            advance += halfStep;
            Sprite sp = spriteManager.AddSprite(go, tConfig.width, tConfig.height, tConfig.x, tConfig.y + tConfig.height, tConfig.width, tConfig.height, true);
            sp.clientTransform.Translate(-halfStep * 2, 0, 0);
            advance += halfStep;
            spriteManager.Transform(sp);
        }

        Vector3 tPosition = go.transform.position;
        float alignShift = 0;
        switch (align)
        {
            case _CustomFontAlign.Center:
                // Uses the last glyph's halfStep: advance 100 and a last halfStep of 10 give 55
                // for Center and 110 for Right; an empty string gives 0.
                alignShift = (advance + halfStep) / 2f;
                break;
            case _CustomFontAlign.Right:
                alignShift = advance + halfStep;
                break;
            case _CustomFontAlign.Left:
                alignShift = 0;
                break;
        }
        spriteManager.translateSprites(alignShift, 0, 0, start);
        // The object returns to goPos, then moves by initialOffset on X and by its earlier world
        // Z, along its own local axes.
        go.transform.position = goPos;
        go.transform.Translate(initialOffset, 0, tPosition.z);
    }

    void Awake()
    {
        // Registers in the custom font table; a second CustomFont on the same GameObject makes the
        // registration throw.
        gameObject.setCustomFontComponent(this); 
    }

    void Start()
    {
        restart();
    }

    /// <summary>
    /// Loads glyphs, assigns the material and marks ready; auto-baking goes through the text setter
    /// so it only rebuilds on change, and only while no text has been set.
    /// </summary>
    private void restart()
    {
        parse(fontConfig);
        gameObject.renderer.material = fontMaterial;
        _ready = true;

        if (autoBakingString != null && autoBakingString != string.Empty && _text == null)
        {
            text = autoBakingString;
        }
    }

    private GlyphConfig[] configs;

    /// <summary>
    /// Reads lines of space-separated key=value pairs; tokens without '=' and unknown keys are
    /// ignored.
    /// </summary>
    private void parse(TextAsset asset)
    {
        if (_cache.ContainsKey(asset.GetInstanceID()))
        {
            configs = (GlyphConfig[]) _cache[asset.GetInstanceID()];
            return;
        }

        string content = asset.text;

        //non XML text file format
        string[] lines = content.Split(new char[]{'\n'});
        // Values are not reset per line, so a line missing a key keeps the previous line's value.
        // Every line, even one without an id, stores a glyph under the current id, starting at '
        // ', and later lines for an id replace earlier ones.
        char id = ' ';
        int x = 0;
        int y = 0;
        int width = 0;
        int height = 0;
        int xoffset = 0;
        int yoffset = 0;
        int xadvance = 0;
        configs = new GlyphConfig[256];
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            string[] contentInLine = line.Split(new char[]{' '});
            foreach (string element in contentInLine)
            {
                if (!element.Contains("="))
                {
                    continue;
                }
                string[] e = element.Split(new char[]{'='});
                string type = e[0];
                string value = e[1];

                if (type == "id")
                {
                    id = (char)(int.Parse(value));
                    continue;
                }
                if (type == "x")
                {
                    x = int.Parse(value);
                    continue;
                }
                if (type == "y")
                {
                    y = int.Parse(value);
                    continue;
                }
                if (type == "width")
                {
                    width = int.Parse(value);
                    continue;
                }
                if (type == "height")
                {
                    height = int.Parse(value);
                    continue;
                }
                if (type == "xoffset")
                {
                    xoffset = int.Parse(value);
                    continue;
                }
                if (type == "yoffset")
                {
                    yoffset = int.Parse(value);
                    continue;
                }
                if (type == "xadvance")
                {
                    xadvance = int.Parse(value);
                    continue;
                }
            }
            // Ids above 255 are skipped because the table has 256 slots.
            if (id < sbyte.MinValue || id > 255)
            {
                continue;
            }
            GlyphConfig config = new GlyphConfig();
            config.x = x;
            config.y = y;
            config.width = width;
            config.height = height;
            config.xOffset = xoffset;
            config.yOffset = yoffset;
            config.xAdvance = xadvance;

            configs[id] = config;
        }
        _cache[asset.GetInstanceID()] = configs;
    }

    public void applyOpacity(float l)
    {
        // Keeps the tint's RGB and replaces only its alpha with l.
        Color tmp = renderer.material.GetColor("_TintColor");
        tmp.a = l;
        renderer.material.SetColor("_TintColor", tmp);
    }
}
