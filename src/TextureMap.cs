/*
 * Picks a rectangular region from a JSON texture map and applies it to a SpriteManager.
 * configure(sm) must run first: it stores the manager, parses the config asset into a list of
 * regions and returns a random one. configurate and changeStateByType then reselect a region by
 * index and pass it to the manager. Parsed lists are cached statically per TextAsset, so instances
 * using the same asset share one list.
 */
using UnityEngine;
using System;
using System.Collections;

public class TextureMap : MonoBehaviour,Configurable {
	public TextAsset config;
	
	public SpriteManager manager;
	
	private ArrayList _regions;
	
	private static string NodeTextureMap="textureMap";
	private static string NodeXOffset="xOffset";
	private static string NodeYOffset="yOffset";
	private static string NodeWidth="width";
	private static string NodeHeight="height";
	
	private static string NodeBoundsFromMap="boundsFromMap";
	
	/// <summary>
	/// Shared by all instances, this maps each TextAsset to its parsed region list, and nothing
	/// removes entries.
	/// </summary>
	private static Hashtable parsedTextureUVs=new Hashtable();
	
	public void Awake(){
		gameObject.setMainComponent(this);
	}
	
	public void configurate (float s, float a, float l, float i)
	{
		// Only the fourth value is used, truncated to an index, so 2.9 becomes index 2.
		reconfigureWithTextureIndex((int)i);
	}
	
	public void changeStateByType (int v)
	{
		reconfigureWithTextureIndex(v);
	}
	
	void Reset(){
		// Unity calls Reset when the component is added or reset in the editor; it defaults
		// manager to a SpriteManager on the same GameObject.
		manager=GetComponent<SpriteManager>();
	}
	
	/// <summary>
	/// configure(sm) must have run first so that _regions and manager are set.
	/// </summary>
	private void reconfigureWithTextureIndex(int index){
		// The index wraps, so with 5 regions, index 7 selects region 2.
		TextureMapConfig c=(TextureMapConfig)_regions[index%_regions.Count];
		Rect result=new Rect();
		result.x=c.x;
		result.y=c.y;
		result.width=c.w;
		result.height=c.h;
		
		// The manager's size follows the region only when this flag is set.
		if(c.boundsFromMap){
			manager.sizeX=(int)result.width;
			manager.sizeY=(int)result.height;
		}
		
		manager.reconfigureByTextureMap(result);
	}
	
	public Rect configure(SpriteManager sm,int index){
		// There is no wrapping here, so index must be below the region count.
		TextureMapConfig c=(TextureMapConfig)_regions[index];
		Rect result=new Rect();
		result.x=c.x;
		result.y=c.y;
		result.width=c.w;
		result.height=c.h;
		
		if(c.boundsFromMap){
			sm.sizeX=(int)result.width;
			sm.sizeY=(int)result.height;
		}
		
		return result;
	}
	
	public Rect configure(SpriteManager sm){
		manager=sm;
		_regions=parse(config);
		// Random.value can be exactly 1, so the Min clamp keeps the index in range: with 4
		// regions, 1.0 gives 4, which is clamped to 3.
		return configure(sm, Mathf.Min((int)(UnityEngine.Random.value*_regions.Count), _regions.Count-1));
	}
	
	public ArrayList parse(TextAsset config){
		ArrayList result=(ArrayList)parsedTextureUVs[config];
		
		if(result!=null){
			return result;
		}
		
		result=new ArrayList();
		LitJson.JsonData json=LitJson.JsonMapper.ToObject(config.text);
		if(json!=null){
			// Each textureMap array entry becomes one region in array order, so region index i is
			// array entry i.
			int count=json[NodeTextureMap].Count;
			for(int i=0;i<count;i++){
				LitJson.JsonData o=json[NodeTextureMap][i];
				TextureMapConfig c;
				int xOffset=(int)o[NodeXOffset];
				int yOffset=(int)o[NodeYOffset];
				int width=(int)o[NodeWidth];
				int height=(int)o[NodeHeight];
				bool boundsFromMap=false;
				if(json.containsKey(NodeBoundsFromMap)){
					boundsFromMap=(bool)json[NodeBoundsFromMap];
				}
				c.x=xOffset;
				c.y=yOffset;
				c.w=width;
				c.h=height;
				c.boundsFromMap=boundsFromMap;
				result.Add(c);
			}
		}
		
		// The list is cached even when it is empty, as when ToObject returns null.
		parsedTextureUVs[ config]=result;
		return result;
	}
}

struct TextureMapConfig{
	public int x;
	public int y;
	public int h;
	public int w;
	public bool boundsFromMap;
}
