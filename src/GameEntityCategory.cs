/*
 * Broad entity groups, from Exo through enemy kinds to Other; Length is 6.
 */
using UnityEngine;

public enum GameEntityCategory
{
    None,
    Exo,
    NormalEnemy,
    SpecialSeedingEnemy,
    BossEnemy,
    Other,

    Length
}
