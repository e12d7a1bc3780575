/*
 * Holds one card and its cached thumbnail for a manage-list row.
 */
using UnityEngine;

public class ManageEnternalData 
{
	public FCard card{get;set;}
	public Sprite cardImageSprite{get;set;}
}
