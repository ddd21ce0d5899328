/*
 * Marker attribute for fields tagged ShowOnly; it carries no data.
 */
using UnityEngine;

public class ShowOnlyAttribute : PropertyAttribute
{
	public ShowOnlyAttribute(){		
	}
}
