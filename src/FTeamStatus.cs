/*
 * Scales incoming damage down by a fraction: 100 with damage_reduction 0.25 gives 75, and 1 or
 * more clamps to 0.
 */
using UnityEngine;

public class FTeamStatus
{
    public FTeamStatus()
    {

    }

    public float damage_reduction { get; set; } // red incoming damage

    public float GetDamageReduction(float dmg)
    {
        float d = dmg * damage_reduction;
        dmg = dmg - d;
        if(dmg <= 0)
        {
            dmg = 0;
        }

        return dmg;
    }
}
