/*
 * Serializable pair of font asset slots, one regular and one italic.
 */
using System;

namespace TMPro
{
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;           // Normal Typeface
        public TMP_FontAsset italicTypeface;            // Italic Typeface
    }
}
