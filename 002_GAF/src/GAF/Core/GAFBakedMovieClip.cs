/*
 * Precomputes the four quad corners of each object for a baked clip when state caching is on. Each
 * object's initial vertices are mapped through the state's 2D transform plus a pixel-to-unit
 * translation. When caching is off, the cached vertices are cleared instead.
 */
using GAF.Objects;
using System.Collections.Generic;
using UnityEngine;

namespace GAF.Core
{
    [ExecuteInEditMode]
    [AddComponentMenu("GAF/GAFBakedMovieClip")]
    [RequireComponent(typeof(GAFBakedObjectsManager))]
    public class GAFBakedMovieClip : GAFInternal.Core.GAFMovieClipInternal<GAFBakedObjectsManager>
    {
        protected override void setState(ref GAFInternal.Data.GAFObjectStateData _State, Dictionary<uint, GAFInternal.Objects.IGAFObject> _Objects)
        {
            if (settings.cacheStates)
            {
                _State.vertices = new Vector3[4];

                // Pixels per world unit after scaling. For example, pixelsPerUnit 100 at scale 2
                // gives 50, so a localPosition.x of 25 becomes 0.5 units.
                float ppu = settings.pixelsPerUnit / settings.scale;

                Matrix4x4 toRootMatrix = Matrix4x4.identity;
                GAFInternal.Objects.IGAFObjectImpl toRootObject = _Objects[_State.id].impl;

                // a, b, c and d form the linear part of the transform: x' = a·x + c·y and y' = b·x
                // + d·y.
                toRootMatrix[0, 0] = _State.a;
                toRootMatrix[0, 1] = _State.c;
                toRootMatrix[1, 0] = _State.b;
                toRootMatrix[1, 1] = _State.d;
                toRootMatrix[0, 3] = (float)_State.localPosition.x / ppu + toRootObject.serializedProperties.offset.x + settings.pivotOffset.x;
                // Y is negated, so a localPosition.y of 25 with a ppu of 50 gives -0.5 before the
                // object offset and pivot offset are added.
                toRootMatrix[1, 3] = -(float)_State.localPosition.y / ppu + toRootObject.serializedProperties.offset.y + settings.pivotOffset.y;
                toRootMatrix[2, 3] = 0;

                for (int i = 0; i < toRootObject.initialVertices.Length; i++)
                {
                    _State.vertices[i] = toRootMatrix.MultiplyPoint3x4(toRootObject.initialVertices[i]);
                }
            }
            else
            {
                _State.vertices = null;
            }
        }
    }
}
