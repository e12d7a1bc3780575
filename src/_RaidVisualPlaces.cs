/*
 * Holds a raid place's numeric id and whether that place is taken.
 */
using UnityEngine;

public class _RaidVisualPlaces : MonoBehaviour {

    public bool isTaken;
    public int place_id;
}
