/*
 * Holds one hoop's settings, set to defaults by the constructor, plus an optional set of
 * ChallengeVolatileProperty triggers.
 */
using System.Collections.Generic;

public class AbstractHoop
{
	public string type;
	public float height;
	public float angle;
	public float width;
	public float speed;
	public float distance;
	public float bound;
	public float startPosition;
	public string startDirection;
	public bool fromRight;

	/// <summary>
	/// Created on the first AddTrigger call, so a hoop with no triggers keeps it null and
	/// GetTriggers then yields nothing; adding a property twice keeps one entry.
	/// </summary>
	private HashSet<ChallengeVolatileProperty> triggers;

	public AbstractHoop()
	{
		type 				= "static";
		height 				= 0;
		angle 				= 0;
		width 				= 0.8f;
		speed 				= 1;		//half-speed
		distance 			= 9.0f;	//half-distance in units
		bound 				= 2.0f;	//boundary distance in units
		startPosition 		= -1000;
		startDirection 		= "random";
		fromRight 			= false;
	}

	public void AddTrigger(ChallengeVolatileProperty property)
	{
		if (triggers == null)
		{
			triggers = new HashSet<ChallengeVolatileProperty>();
		}
		triggers.Add(property);
	}

	public IEnumerable<ChallengeVolatileProperty> GetTriggers()
	{
		if (triggers == null)
		{
			yield break;
		}

		foreach (ChallengeVolatileProperty p in triggers)
		{
			yield return p;
		}
	}
}
