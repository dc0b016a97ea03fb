/*
 * Abstract impact base that adds a public AIObject reference named own.
 */
using UnityEngine;

public abstract class BuffObejct : ImpactObject
{
	public AIObject own;

	protected BuffObejct()
	{
	}
}
