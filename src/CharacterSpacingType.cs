/*
 * Enumerates five character spacing choices; with implicit values they run from 0 (VeryTight) to 4
 * (VeryLoose).
 */
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 文字间距枚举
    /// </summary>
    public enum CharacterSpacingType
    {
        VeryTight,
        CloseTogether,
        Rule,
        Sparse,
        VeryLoose,
    }
}
