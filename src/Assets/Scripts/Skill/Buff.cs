/*
 * Base for timed effects; subclasses override RemoveBuff to undo them.
 */
using UnityEngine;

public class Buff : MonoBehaviour 
{
	public virtual void RemoveBuff()
	{}
}
