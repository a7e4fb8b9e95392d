/*
 * Enumerates four sides, each in a false and a true variant.
 */
using UnityEngine;

	public enum Direction
	{
		leftFalse,
		rightFalse,
		topFalse,
		bottomFalse,
		/// <summary>
		/// True variants start at underlying value 4.
		/// </summary>
		leftTrue,
		rightTrue,
		topTrue,
		bottomTrue
	}
