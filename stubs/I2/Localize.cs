// Stand-in for I2 Localization (I2.Loc.Localize): a component holding a term; SetTerm puts the term's
// translation into the tk2dTextMesh (else the TextMesh) beside it and reports whether the term is known.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        /// <summary>
        /// The project's addition to the plug-in (read by ProxyForMoneyShop). Nothing in the project's code sets
        /// it, so it stays false unless a caller sets it.
        /// </summary>
        public static bool nowNeedsDynamic;

        [SerializeField]
        string mTerm;

        /// <summary>
        /// The term shown; setting it localizes at once, as SetTerm does.
        /// </summary>
        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        /// <summary>
        /// Sets the term and shows its translation. Returns false, leaving the text as it was, when the terms
        /// file has no such term (callers then show the raw text). The secondary (font) term has nothing to
        /// apply without a renderer.
        /// </summary>
        public bool SetTerm(string primary, string secondary = null)
        {
            mTerm = primary;
            return ApplyTerm();
        }

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(mTerm))
                ApplyTerm();
        }

        internal bool ApplyTerm()
        {
            string translation;
            if (!LocalizationManager.TryGetTranslation(mTerm, out translation))
                return false;
            tk2dTextMesh tk2dText = GetComponent<tk2dTextMesh>();
            if (tk2dText != null)
            {
                tk2dText.text = translation;
                return true;
            }
            TextMesh textMesh = GetComponent<TextMesh>();
            if (textMesh != null)
                textMesh.text = translation;
            return true;
        }
    }
}
