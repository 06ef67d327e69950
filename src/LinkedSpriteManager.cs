/*
 * Rebuilds the shared sprite mesh each LateUpdate. Every block sprite recomputes its own vertices
 * and billboard sprites are turned to face the main camera. The mesh gets new vertices every
 * frame, while UVs, colours and triangles are uploaded only when their change flags are set.
 */
using UnityEngine;

public class LinkedSpriteManager : SpriteManager
{
    void Start ()
    {
    }

    void TransformSprites()
    {
        for (int i = 0; i < activeBlocks.Count; i++)
        {
            (activeBlocks[i] as Sprite).Transform();
        }
		
        if (activeBillboards.Count > 0)
        {
            Transform camTransform = Camera.main.transform;
            for (int i = 0; i < activeBillboards.Count; i++)
            {
                Sprite sprite = activeBillboards[i] as Sprite;
                Vector3 pos = sprite.clientTransform.position;

                // Corner offsets v1 to v4 are rotated into the camera's orientation and added to
                // the sprite's world position, so the quad always faces the camera.
                vertices[sprite.mv1] = pos + camTransform.TransformDirection(sprite.v1);
                vertices[sprite.mv2] = pos + camTransform.TransformDirection(sprite.v2);
                vertices[sprite.mv3] = pos + camTransform.TransformDirection(sprite.v3);
                vertices[sprite.mv4] = pos + camTransform.TransformDirection(sprite.v4);
            }
        }
    }

    void LateUpdate()
    {
        TransformSprites();
        mesh.vertices = vertices;

        if (vertCountChanged)
        {
            // On a vertex count change all three arrays are uploaded and all three flags are
            // cleared together.
            mesh.uv = UVs;
            mesh.colors = colors;
            mesh.triangles = triIndices;

            vertCountChanged = false;
            uvsChanged = false;
            colorsChanged = false;
        }
        else
        {
            if (uvsChanged)
            {
                mesh.uv = UVs;
                uvsChanged = false;
            }
            if (colorsChanged)
            {
                colorsChanged = false;
                mesh.colors = colors;
            }
            if (updateBounds || autoUpdateBounds)
            {
                mesh.RecalculateBounds();
                updateBounds = false;
            }
        }
    }
}
