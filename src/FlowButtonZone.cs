/*
 * A Button that reacts only inside a rectangle, given by a UV region plus the material's texture
 * offset and mapped into world coordinates. Its Awake replaces the base one and sets
 * customControl, so the base class never swaps textures.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Flow/Button")]
[RequireComponent(typeof(ShadowPlane))]
public class FlowButtonZone : Button
{
    public float xUVPosition;
    public float yUVPosition;
    public float xUVSize;
    public float yUVSize;

    public float texXSize = 512;
    public float texYSize = 512;

    public override void Awake()
    {
        customControl = true;
    }

    private bool checkRect(Vector2 pos)
    {
        Vector2 p = renderer.sharedMaterial.GetTextureOffset("_MainTex");
        p.x += xUVPosition;
        p.y += yUVPosition;

        // Each UV unit spans texXSize world units in x and twice texYSize in y: with texXSize 512,
        // position.x 0, p.x 0.25 and xUVSize 0.25, x runs from 0 to 128. Points on the edges count
        // as inside.
        float xu0 = texXSize / 2 + gameObject.transform.position.x - texXSize * p.x;
        float yu0 = texYSize / 2 + 2 * texYSize + gameObject.transform.position.y - texYSize * 2 * p.y;

        float xu1 = texXSize / 2 + gameObject.transform.position.x - texXSize * (p.x + xUVSize);
        float yu1 = texYSize / 2 + 2 * texYSize + gameObject.transform.position.y - texYSize * 2 * (p.y + yUVSize);

        Vector3 vu0 = new Vector3(xu0, yu0, 100);
        Vector3 vu1 = new Vector3(xu1, yu1, 100);
		
		if(pos.x < vu1.x || pos.y < vu1.y
			|| pos.x > vu0.x || pos.y > vu0.y) {
			return false;	
		}			
        return true;
    }

    protected override void OnMouseUp()
    {
        Vector2 pos = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(pos);
        // A mouse release tests only the point under the cursor, not _inFocus or _locked.
        if (!checkRect(ray.GetPoint(0f)))
        {
            return;
        }
        proceed();
    }

    public override IEnumerator onTouch(Vector2 pos)
    {
        if (_clicked)
        {
            yield break;
        }
		
		if (!checkRect(pos)) {
			yield break;	
		}
		
        _clicked = true;
        OnMouseEnter();
        OnMouseDown();
		
        yield return new WaitForSeconds(0.2f);
        OnMouseUp();
        OnMouseExit();
        _clicked = false;
    }
}
