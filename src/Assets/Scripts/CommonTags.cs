/*
 * Tag strings that scripts compare with Collider2D.tag to tell the player, enemies, enemy fire and
 * the boundaries apart.
 */
using UnityEngine;

public class CommonTags {
	public static readonly string MISSILE_BOUNDARY = "m"; 
	public static readonly string BOUNDARY = "b";
    public static readonly string ENEMY = "e";
	public static readonly string PLAYER = "Player";
	public static readonly string ENEMY_FIRE = "f";
}
