/*
 * Caches per-state vertex positions for the standard movie clip by applying only the state's 2D
 * linear transform to each object's initial vertices, with no translation. It also exposes a
 * single fixed-step update.
 */
using System.Collections.Generic;
using UnityEngine;
using GAF.Objects;
using GAFInternal.Serialization;
using GAFInternal.Utils;
using GAFInternal.Core;
using GAFInternal.Assets;

namespace GAF.Core
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(GAFObjectsManager))]
    [RequireComponent(typeof(MovieClip))]
    [AddComponentMenu("GAF/GAFMovieClip")]
    public class GAFMovieClip : GAFInternal.Core.GAFMovieClipInternal<GAFObjectsManager>
    {
        protected override void setState(ref GAFInternal.Data.GAFObjectStateData _State, Dictionary<uint, GAFInternal.Objects.IGAFObject> _Objects)
        {
            if (settings.cacheStates)
            {
                _State.vertices = new Vector3[4];

                Matrix4x4 toRootMatrix = Matrix4x4.identity;
                GAFInternal.Objects.IGAFObjectImpl toRootObject = _Objects[_State.id].impl;

                // The translation column stays at identity here, unlike in the baked clip, so
                // cached vertices carry only rotation, scale and skew.
                toRootMatrix[0, 0] = _State.a;
                toRootMatrix[0, 1] = _State.c;
                toRootMatrix[1, 0] = _State.b;
                toRootMatrix[1, 1] = _State.d;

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

        /// <summary>
        /// Advances the clip by one fixed step of 0.02 through OnUpdate, regardless of real frame
        /// time.
        /// </summary>
        internal void FakeUpdate() { OnUpdate(0.02f); }
    }
}
