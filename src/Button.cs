/*
 * A collider-based button swaps among normal, selected and off textures on mouse events and, on a
 * release over it, sends invokeMethodName to invokeTarget through SendMessage. disabled blocks
 * both the action and the texture changes, while customControl blocks only the texture changes.
 * onTouch replays the mouse sequence for touches, holding the press for 0.2 s; fastClick fires at
 * press time and sets _locked so the release does not fire a second time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class Button : MonoBehaviour {
    public bool customControl;

    public Texture normal;
    public Texture selected;
    public Texture off;
    
    public Component invokeTarget;
    public string invokeMethodName;

    private bool _inFocus;

    public bool fastClick;
	
	protected bool _clicked;

    public AudioClip clickSound;

    public bool disabled;

    private bool _locked;

    private float _previousTime;

    protected void OnMouseEnter()
    {
        _inFocus = true;
    }

    protected void OnMouseExit()
    {
        _inFocus = false;
        if (!disabled && !customControl)
        {
            renderer.material.mainTexture = normal;
        }
    }

    public void updateNormalView()
    {
        renderer.material.mainTexture = normal;
    }

    public void setLabel(string text)
    {
        TextMesh labelMesh = gameObject.GetComponentInChildren<TextMesh>();
        labelMesh.text = text;
    }

    /// <summary>
    /// Disabling shows the off texture; enabling goes through OnMouseExit, which clears focus and
    /// restores the normal texture unless customControl is set.
    /// </summary>
    public void setEnabled(bool enable)
    {
        disabled = !enable;
        if (disabled)
        {
            OnDisable();
        }
        else
        {
            OnMouseExit();
        }
    }

    public void turnState(bool on) {
        if (on)
        {
            renderer.material.mainTexture = normal;
        }
        else if (off != null)
        {
            renderer.material.mainTexture = off;
        }
    }

    public void setTargetFrom(GameObject go)
    {
        Button b = go.GetComponent<Button>();
        setTarget(b.invokeTarget, b.invokeMethodName);
    }

    public void setTarget(Component component, string method)
    {
        invokeTarget = component;
        invokeMethodName = method;
    }

    public virtual void Awake()
    {
        setEnabled(!disabled);
    }

    void OnDisable()
    {
        if (off != null)
        {
            renderer.material.mainTexture = off;
        }
    }

    protected void OnMouseDown()
    {
        playClickSound();
        if (selected != null && !disabled && !customControl)
        {
            renderer.material.mainTexture = selected;
        }
    }

    protected virtual void OnMouseUp()
    {
        // The action fires only while the pointer is still over the button, because OnMouseExit
        // clears _inFocus.
        if (_inFocus && !_locked)
        {
            proceed();
        }
        if (!disabled && !customControl)
        {
            renderer.material.mainTexture = normal;
        }
    }

    public void proceed()
    {
        if (!disabled && invokeTarget != null && invokeMethodName != null)
        {
            invokeTarget.SendMessage(invokeMethodName);
        }
    }

    public virtual IEnumerator onTouch()
    {
		// _clicked stops touch coroutines from overlapping on the same button.
		if (_clicked) {
			yield break;
		}
		_clicked = true;
        OnMouseEnter();
        OnMouseDown();
        if (fastClick)
        {
            _locked = true;
            proceed();
        }
        else
        {
            _locked = false;
        }
        yield return new WaitForSeconds(0.2f);
        OnMouseUp();
        OnMouseExit();
		_clicked = false;
        _locked = false;
    }

    public virtual IEnumerator onTouch(Vector2 pos)
    {
        // The position is ignored here; a subclass can override this method to test it.
        return onTouch();
    }

    public void OnEnable()
    {
        // A disabled button keeps the off texture that OnDisable gave it.
        if (!disabled)
        {
            updateNormalView();
        }
    }

    public void playClickSound()
    {
        float t = Time.time;
        // At most one sound plays per 0.5 s, counted from the last sound played: presses at 1.0 s
        // and 1.3 s give one sound, and a third at 1.6 s gives a second.
        if (clickSound && GameConfig.soundIsOn() && (t - _previousTime) > 0.5f)
        {
            _previousTime = t;
            AudioSource.PlayClipAtPoint(clickSound, Camera.mainCamera.transform.position);
        }
    }

    public void applyOpacity(float level)
    {
        // The material must have a _TintColor property; only its alpha changes.
        Color c = renderer.material.GetColor("_TintColor");
        c.a = level;
        renderer.material.SetColor("_TintColor", c);
    }
}
