/*
 * Maps x and y world positions to whole cell indices and back, always with z 0. Each coordinate is
 * divided by its Axis component and shifted by Offset before flooring by GridSize, and the reverse
 * methods undo those steps; the Snap methods chain the two to move a transform onto a cell corner
 * or center.
 */
using UnityEngine;

namespace SolsaVex
{
	public class GridSystem
	{
		public float GridSize {get; private set;}
		public Vector3 Axis {get; private set;}
		public Vector3 Offset {get; private set;}

		public GridSystem (float gridSize) : this (gridSize, Vector3.right + Vector3.up, Vector3.zero)
		{
		}

		public GridSystem (float gridSize, Vector3 axis, Vector3 offset)
		{
			GridSize = gridSize;
			Axis = axis;
			Offset = offset;
		}

		/// <summary>
		/// Example with GridSize 2, default axis and zero offset: (3.5, -0.5) floors to cell (1,
		/// -1), whose corner is (2, -2) and center (3, -1).
		/// </summary>
		public Vector3 GetGrid (Vector3 position)
		{
			return new Vector3 (
				Mathf.Floor ((position.x / Axis.x + Offset.x) / GridSize),
				Mathf.Floor ((position.y / Axis.y + Offset.y) / GridSize));
		}

		public Vector3 GetPosition (Vector3 grid)
		{
			return new Vector3 (
				(Mathf.Floor (grid.x) * GridSize - Offset.x) * Axis.x,
				(Mathf.Floor (grid.y) * GridSize - Offset.y) * Axis.y);
		}

		public Vector3 GetCenterPosition (Vector3 grid)
		{
			return new Vector3 (
				(Mathf.Floor (grid.x) * GridSize + GridSize / 2 - Offset.x) * Axis.x,
				(Mathf.Floor (grid.y) * GridSize + GridSize / 2 - Offset.y) * Axis.y);
		}

		public void Snap (Transform transform)
		{
			Vector3 grid = GetGrid (transform.position);
			transform.position = GetPosition (grid);
		}

		public void SnapToCenter (Transform transform)
		{
			Vector3 grid = GetGrid (transform.position);
			transform.position = GetCenterPosition (grid);
		}
	}
}
