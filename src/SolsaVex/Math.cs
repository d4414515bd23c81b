/*
 * Static helpers for bit masks, clamping, random draws on Unity's shared generator and thin
 * Vector3 wrappers.
 */
using UnityEngine;
using System;

namespace SolsaVex
{
	public class Math
	{
		public const int BIT0 = 1 << 0;
		public const int BIT1 = 1 << 1;
		public const int BIT2 = 1 << 2;
		public const int BIT3 = 1 << 3;
		public const int BIT4 = 1 << 4;
		public const int BIT5 = 1 << 5;
		public const int BIT6 = 1 << 6;
		public const int BIT7 = 1 << 7;
		public const int BIT8 = 1 << 8;
		public const int BIT9 = 1 << 9;
		public const int BIT10 = 1 << 10;
		public const int BIT11 = 1 << 11;
		public const int BIT12 = 1 << 12;
		public const int BIT13 = 1 << 13;
		public const int BIT14 = 1 << 14;
		public const int BIT15 = 1 << 15;
		public const int BIT16 = 1 << 16;
		static public int Range (int min, int value, int max)
		{
			return (int)Range((float)min, (float)value, (float)max);
		}

		/// <summary>
		/// Clamps value into [min, max]; if min exceeds max, min wins, e.g. Range(5, 1, 3) gives 5.
		/// </summary>
		static public float Range (float min, float value, float max)
		{
			return Mathf.Max(min, Mathf.Min(max, value));
		}

		static public void Srand()
		{
			// The tick count is cast to int, keeping its low 32 bits.
			UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
		}

		static public int Rand (int min, int max)
		{
			// Unity's integer Range excludes its upper bound, so max+1 makes max inclusive:
			// Rand(1, 6) returns 1 to 6.
			return UnityEngine.Random.Range(min, max+1);
		}

		static public float FRand (float min, float max, int per = 1000)
		{
			// Draws a multiple of 1/per with both ends inclusive: FRand(0.5f, 1f) picks n in
			// 500..1000 and returns n/1000.
			int n = UnityEngine.Random.Range((int)Mathf.Floor(min*per), (int)Mathf.Floor(max*per)+1);
			return (float)n/per;
		}

		/// <summary>
		/// Weighted pick: index i wins with chance lots[i]/sum. For {3, 1}, rnd 0..2 gives 0 and 3
		/// gives 1; an empty or all-zero table gives -1.
		/// </summary>
		static public int Lots(int[] lots)
		{
			int size = 0;
			foreach(int val in lots){
				size += val;
			}
			int rnd = Rand(0, size-1);
			for(int i=0; i<lots.Length; i++){
				rnd -= lots[i];
				if(rnd < 0){ return i; }
			}
			return -1;
		}

		static public void Vector3Normalize(ref Vector3 vec)
		{
			vec.Normalize();
		}

		static public float Vector3Length(Vector3 vec)
		{
			return vec.magnitude;
		}

		static public float Vector3Distance(Vector3 src, Vector3 dist)
		{
			return UnityEngine.Vector3.Distance(src, dist);
		}
		
		static public void PrintVector(Vector3 vec, string comment = "")
		{
			Debug.Log(comment + "(" + vec.x + ", " + vec.y + ", " + vec.z + ")");
		}
	}
}
