/*
 * Shared string constants for action and animation names such as attack, heal, hit, walk and
 * appear. They are static readonly fields rather than const, so callers read them at run time
 * instead of having the text copied into their own code.
 */
using UnityEngine;

public class StringList
{
	//action
	public static readonly string THROW = "throw";
	public static readonly string ANIMATION = "animation";
	public static readonly string HIDE = "hide";
	
	public static readonly string ATTACK = "attack";
	public static readonly string ATTACKSPECIAL = "attack_special";
	
	public static readonly string HEALSPECIAL  = "heal_special";
	public static readonly string HEAL = "heal";

	public static readonly string HIT = "hit";
	public static readonly string SHOW = "show";
	public static readonly string LOSE = "lose";
	
	public static readonly string IDLE = "idle";
	public static readonly string WALK = "walk";
	public static readonly string TRANSFORM = "transform";
	public static readonly string REVERSE = "reverse";
	
	public static readonly string PLAYERGUN = "player_gun"; // 주인공 , 1차 전직전용

	public static readonly string APPEAR = "appear";
	public static readonly string DEFENSE = "defense";
}
